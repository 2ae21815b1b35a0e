/*
 * Groups a list of edges under one identifier together with a color group and a filling. The
 * constructor rejects null for the edge list, the color group and the filling, so every instance
 * carries all three.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Revit.Core.ElevationModels;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data
{
    public sealed class SimpleAsBimInsertion
    {
        public Guid Id { get; }
        public IReadOnlyList<SimpleAsBimEdge> Edges { get; }
        public ElementColorGroup ElementColorGroup { get; }
        public Filling Filling { get; }
        public SimpleAsBimInsertion(Guid id, IReadOnlyList<SimpleAsBimEdge> edges, ElementColorGroup elementColorGroup, Filling filling)
        {
            Id = id;
            Edges = edges ?? throw new ArgumentNullException(nameof(edges));
            ElementColorGroup = elementColorGroup ?? throw new ArgumentNullException(nameof(elementColorGroup));
            Filling = filling ?? throw new ArgumentNullException(nameof(filling));
        }
    }
}
