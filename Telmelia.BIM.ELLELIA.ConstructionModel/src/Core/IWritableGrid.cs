namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Grid whose payload can be replaced and whose elements can be added, removed and cleared.
/// </summary>
public interface IWritableGrid : IReadableGrid, IWritableGridElement
{
    void Add(GridElement element);

    void Remove(GridElement element);

    void Clear();
}
