/*
 * Color kinds of a SimpleAsBim model: RAL color or foil.
 */
namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data;

public enum SimpleAsBimModelColorType
{
    RalColor = 0,
    Foil = 1
}
