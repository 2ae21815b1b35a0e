/*
 * Grid element whose payload can also be replaced through SetPayload.
 */
using System;
using Telmelia.BIM.Shared.DataModel;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public interface IWritableGridElement : IReadableGridElement, IUniqueIdentifiable, IEquatable<IReadableGridElement>, IObservable<GridArgument>
{
    void SetPayload(IGridPayload value);
}
