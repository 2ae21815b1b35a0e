/*
 * The kinds of swing symbol: window or door.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public enum SwingSymbolType
{
    Window,
    Door,
}
