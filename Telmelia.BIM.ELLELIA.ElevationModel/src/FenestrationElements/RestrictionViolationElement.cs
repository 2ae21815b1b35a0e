/*
 * Marks an outline where restriction rules are broken, keeping the violation messages grouped by
 * RestrictionSet.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class RestrictionViolationElement : FenestrationElement
{
    #region Constructors

    public RestrictionViolationElement(FenestrationElementOrigin origin,
        IReadOnlyList<Vector2> violationContour,
        IReadOnlyDictionary<RestrictionSet, IReadOnlyList<string>> restrictionViolations) : base(origin)
    {
        ViolationContour = violationContour ?? throw new ArgumentNullException(nameof(violationContour));
        RestrictionViolations = restrictionViolations ?? throw new ArgumentNullException(nameof(restrictionViolations));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Flattens every set's messages into one string, one message per line, in the dictionary's
    /// enumeration order: sets A ["x", "y"] and B ["z"] give x, y and z on three lines. An empty
    /// dictionary gives an empty string.
    /// </summary>
    public string CreateMessage()
    {
        return string.Join(Environment.NewLine, RestrictionViolations.SelectMany(kvp => kvp.Value));
    }

    #endregion

    #region Properties

    public IReadOnlyList<Vector2> ViolationContour { get; }

    public IReadOnlyDictionary<RestrictionSet, IReadOnlyList<string>> RestrictionViolations { get; }

    #endregion
}
