/*
 * Describes one edge by its identifier, its list of nodes, two insertion-side identifiers, a
 * mirroring flag and a section. The constructor requires a non-null node list and section. The
 * Guid values and the flag are stored unchecked.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data
{
    public sealed class SimpleAsBimEdge
    {
        public Guid Id { get; }
        public IReadOnlyList<SimpleAsBimNode> Nodes { get; }
        public Guid InsertionSide1 { get; } 
        public Guid InsertionSide2 { get; }
        public bool SectionMirrored { get; }
        public SimpleAsBimSection Section { get; }
        public SimpleAsBimEdge(Guid id, IReadOnlyList<SimpleAsBimNode> nodes, Guid insertionSide1, Guid insertionSide2, bool sectionMirrored, SimpleAsBimSection section)
        {
            Id = id;
            // The list is stored by reference, so later changes the caller makes to it show
            // through Nodes.
            Nodes = nodes ?? throw new ArgumentNullException(nameof(nodes));
            InsertionSide1 = insertionSide1;
            InsertionSide2 = insertionSide2;
            SectionMirrored = sectionMirrored;
            Section = section ?? throw new ArgumentNullException(nameof(section));
        }
    }
}
