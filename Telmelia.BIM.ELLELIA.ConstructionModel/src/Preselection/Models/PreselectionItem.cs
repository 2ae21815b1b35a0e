using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Contains a unique identifier, the array position, the alignment, both sides and the section of an aperture
/// </summary>
public sealed class PreselectionItem : ICloneable
{
    /// <summary>
    ///     Gets the identifier
    /// </summary>
    public Guid Guid { get; }

    /// <summary>
    ///     Gets the array position
    /// </summary>
    public Point ArrayPosition { get; }

    /// <summary>
    ///     Gets the alignment of the fitting (for later location determination)
    /// </summary>
    public Alignment? Alignment { get; }

    /// <summary>
    ///     Gets the configuration of the left side (wings)
    /// </summary>
    public PreselectionSide Side1 { get; }

    /// <summary>
    ///     Gets the configuration of the right side (wings)
    /// </summary>
    public PreselectionSide Side2 { get; }

    /// <summary>
    ///     Gets a value indicating on which side the double casement is mounted.
    ///     Left side = <c>1</c>, right side = <c>2</c>
    /// </summary>
    public int DoubleCasementSide { get; }

    /// <summary>
    ///     Gets the prefixed section
    /// </summary>
    public SectionInstance? Section { get; }

    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionItem"/>
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="arrayPosition"></param>
    /// <param name="alignment"></param>
    /// <param name="side1"></param>
    /// <param name="side2"></param>
    /// <param name="section"></param>
    public PreselectionItem(Guid guid, Point arrayPosition, Alignment? alignment, PreselectionSide side1, PreselectionSide side2, SectionInstance? section)
    {
        Guid = guid;
        ArrayPosition = arrayPosition;
        Alignment = alignment;
        Side1 = side1;
        Side2 = side2;
        Section = section;
        // Derived from the section rather than passed in, so Clone recomputes it; without a
        // section it is 0, which is neither side.
        DoubleCasementSide = section?.InstanceDoubleCasementSide() ?? 0;
    }

    /// <inheritdoc/>
    public object Clone()
        => new PreselectionItem(Guid, ArrayPosition, Alignment, Side1, Side2, Section);
}
