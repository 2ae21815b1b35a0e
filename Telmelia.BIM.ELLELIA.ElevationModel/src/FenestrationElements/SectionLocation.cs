/*
 * Places one SectionInstance between two location snapshots; only the SectionInstance is
 * null-checked.
 */
using System;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class SectionLocation
{
    #region Constructors

    public SectionLocation(
        SectionInstance sectionInstance,
        LocationSnapshot startLocation,
        LocationSnapshot endLocation)
    {
        SectionInstance = sectionInstance ?? throw new ArgumentNullException(nameof(sectionInstance));
        StartLocation = startLocation;
        EndLocation = endLocation;
    }

    #endregion

    #region Properties

    public SectionInstance SectionInstance { get; }
    public LocationSnapshot StartLocation { get; }
    public LocationSnapshot EndLocation { get; }

    public Vector2 Direction => Vector2.Normalize(EndLocation.Absolute - StartLocation.Absolute);
    /// <summary>
    /// Midpoint of the absolute locations: start (0, 0) and end (100, 40) give (50, 20). Direction
    /// runs start to end and gives NaN components when both locations coincide.
    /// </summary>
    public Vector2 Center => (StartLocation.Absolute + EndLocation.Absolute) / 2f;

    #endregion
}
