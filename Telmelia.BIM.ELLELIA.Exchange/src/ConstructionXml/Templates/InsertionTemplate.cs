using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.Templates;

/// <summary>
///     InsertionTemplate
/// </summary>
public sealed class InsertionTemplate
{
    /// <summary>
    ///     Initializes a new instance of the InsertionTemplate class.
    /// </summary>
    /// <param name="sashType"></param>
    /// <param name="fillingType"></param>
    /// <param name="rail"></param>
    /// <param name="edgeIds"></param>
    /// <param name="colorOverrides"></param>
    public InsertionTemplate(SashType sashType, FillingType fillingType, int rail, IReadOnlyList<Guid> edgeIds,
        ColorOverrides colorOverrides)
    {
        // Enums and Rail are kept as given. EdgeIds and ColorOverrides must be non-null, but an
        // empty edge list is accepted.
        SashType = sashType;
        FillingType = fillingType;
        Rail = rail;
        // The list is held by reference, so if the caller later changes the list it passed in,
        // this template sees the change.
        EdgeIds = edgeIds ?? throw new ArgumentNullException(nameof(edgeIds));
        ColorOverrides = colorOverrides ?? throw new ArgumentNullException(nameof(colorOverrides));
    }

    public SashType SashType { get; }

    public FillingType FillingType { get; }

    public int Rail { get; }

    public IReadOnlyList<Guid> EdgeIds { get; }

    public ColorOverrides ColorOverrides { get; }
}
