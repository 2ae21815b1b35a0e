/*
 * Read-only view of a grid that is itself a grid element: it exposes its child elements, tests
 * membership and finds the elements at given node points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.Shared.DataModel;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public interface IReadableGrid : IReadableGridElement, IUniqueIdentifiable, IEquatable<IReadableGridElement>, IObservable<GridArgument>
{
    IReadOnlyCollection<IReadableGridElement> Elements { get; }

    bool ContainsElement(IReadableGridElement element);

    IEnumerable<IReadableGridElement> GetElements(params Point[] nodes);
}
