namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Data a grid element carries: the elevation data of the root grid, the section of an edge or the
/// insertion of a surface.
/// </summary>
public interface IGridPayload
{
}
