/*
 * Tags each element origin implementation with its OriginType.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.Origin;

public interface IElementOrigin
{
    OriginType OriginType { get; }
}
