/*
 * Names the sources an element can come from.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin;

public enum OriginType
{
    Unknown,
    SimpleAsBim,
    LogiKal,
}
