/*
 * Describes one edge of a surface from both sides: the side of the edge the surface lies on, with
 * its section side, and the opposite side, with its section side. CreateFromInsertion is the only
 * way to build an instance. It first checks that the edge belongs to the surface, then asks the
 * edge for the surface's side number and derives the other side from it. Both section sides come
 * from the edge's section.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public sealed class EdgeSectionRelation {
    public Surface Insertion {
        get;
    }

    public Edge Edge {
        get;
    }

    public byte RelatedInstanceSide {
        get;
    }

    public SectionSide RelatedSectionSide {
        get;
    }

    public byte UnrelatedInstanceSide {
        get;
    }

    public SectionSide UnrelatedSectionSide {
        get;
    }

    /// <summary>
    /// Private, so instances come only from CreateFromInsertion. Null surface, edge or section
    /// sides are rejected here as well.
    /// </summary>
    private EdgeSectionRelation(Surface insertion, Edge edge, byte relatedInstanceSide, SectionSide relatedSectionSide, byte unrelatedInstanceSide, SectionSide unrelatedSectionSide) {
        Insertion = insertion ?? throw new ArgumentNullException(nameof(insertion));
        Edge = edge ?? throw new ArgumentNullException(nameof(edge));

        RelatedInstanceSide = relatedInstanceSide;
        RelatedSectionSide = relatedSectionSide ?? throw new ArgumentNullException(nameof(relatedSectionSide));
        UnrelatedInstanceSide = unrelatedInstanceSide;
        UnrelatedSectionSide = unrelatedSectionSide ?? throw new ArgumentNullException(nameof(unrelatedSectionSide));
    }

    public static EdgeSectionRelation CreateFromInsertion(Surface insertion, Edge edge) {
        if(insertion == null) {
            throw new ArgumentNullException(nameof(insertion));
        }
        if(edge == null) {
            throw new ArgumentNullException(nameof(edge));
        }
        // Rejects an edge that is not in the surface's Edges before any side lookup runs.
        if(!insertion.Edges.Contains(edge)) {
            throw new ArgumentException("edge is not part of insertion");
        }

        var insertionSideNumber = edge.GetSurfaceSideNumber(insertion);

        var relatedInstanceSide = insertionSideNumber;
        var relatedSectionSide = edge.GetSection().InstanceSide(relatedInstanceSide);

        // Three minus the side number gives the other side, so side 1 yields 2 and side 2 yields
        // 1.
        var unrelatedInstanceSide = 3 - insertionSideNumber;
        var unrelatedSectionSide = edge.GetSection().InstanceSide(unrelatedInstanceSide);

        // Both side numbers are narrowed to byte for storage.
        return new EdgeSectionRelation(insertion, edge, (byte)relatedInstanceSide, relatedSectionSide, (byte)unrelatedInstanceSide, unrelatedSectionSide);
    }
}
