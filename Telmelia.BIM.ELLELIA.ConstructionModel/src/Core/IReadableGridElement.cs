/*
 * Read-only, observable grid element that exposes its payload and the node points it occupies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.Shared.DataModel;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public interface IReadableGridElement : IUniqueIdentifiable, IEquatable<IReadableGridElement>, IObservable<GridArgument>
{
    IGridPayload GetPayload();
    IEnumerable<Point> GetNodes();
}
