/*
 * The origin used when an element's source isn't known.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin;

public sealed class UnknownElementOrigin : IElementOrigin
{
    public OriginType OriginType => OriginType.Unknown;
}
