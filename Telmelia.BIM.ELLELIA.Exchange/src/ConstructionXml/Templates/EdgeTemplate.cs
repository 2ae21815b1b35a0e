using System;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.Templates;

/// <summary>
///     EdgeTemplate
/// </summary>
public sealed class EdgeTemplate
{
    /// <summary>
    ///     Initializes a new instance of the EdgeTemplate class.
    /// </summary>
    /// <param name="sectionId"></param>
    /// <param name="instanceMirrored"></param>
    /// <param name="startNodeId"></param>
    /// <param name="endNodeId"></param>
    /// <param name="insertionSide1"></param>
    /// <param name="insertionSide2"></param>
    public EdgeTemplate(int sectionId, bool instanceMirrored, Guid startNodeId, Guid endNodeId, Guid insertionSide1,
        Guid insertionSide2)
    {
        // Only stores values. The node and insertion ids are not checked against any node or
        // insertion here.
        SectionId = sectionId;
        InstanceMirrored = instanceMirrored;
        StartNodeId = startNodeId;
        EndNodeId = endNodeId;
        InsertionSide1 = insertionSide1;
        InsertionSide2 = insertionSide2;
    }

    public int SectionId { get; }

    public bool InstanceMirrored { get; }

    /// <summary>
    /// InsertionSide1 and InsertionSide2 are the insertions on either side of the edge, matching
    /// the Side1 and Side2 keys.
    /// </summary>
    public Guid InsertionSide1 { get; }

    public Guid InsertionSide2 { get; }

    public Guid StartNodeId { get; }

    public Guid EndNodeId { get; }
}
