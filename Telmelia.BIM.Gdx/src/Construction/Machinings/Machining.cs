using System.Collections.Generic;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    /// <summary>
    ///     A machining that modifies the object on which it is applied.
    ///     A machining that is used for creating new parts on a plate is also called "peak" (e.g. isolator peak).
    ///     One part has n peaks depending on how often the machining repeats.
    /// </summary>
    public sealed class Machining : NodePayload
    {
        /// <summary>
        ///     Gets or sets the machining id.
        /// </summary>
        public int Id { get; set; } = -1;
        /// <summary>
        ///     Initializes a new instance of the <see cref="Machining" /> class.
        /// </summary>
        /// <param name="machiningType">The type of <see cref="MachiningTypes" /></param>
        public Machining(MachiningTypes machiningType)
        {
            // The type is fixed at construction; all other settings are mutable.
            MachiningType = machiningType;
        }

        /// <summary>
        ///     Gets the type of <see cref="MachiningTypes" />.
        /// </summary>
        public MachiningTypes MachiningType { get; }

        /// <summary>
        ///     Gets or sets the priority group. Machinings with higher priority modify the result of <see cref="Machining" />s
        ///     with lower priority.
        ///     The lower the value, the higher the priority.
        /// </summary>
        public int PriorityGroup { get; set; }

        /// <summary>
        ///     Gets the points the machining is specified by.
        ///     Orientation of the list is important.
        /// </summary>
        public List<Point3D> Points { get; } = new();

        /// <summary>
        ///     Gets or sets the priority within the group.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        ///     Gets or sets the external id of the machining.
        ///     IMPORTANT: may not be unique.
        /// </summary>
        public int? ExternalId { get; set; }

        #region Right now only needed for IPS. Not set by GdxParser.

        /// <summary>
        ///     Gets or sets the diameter if the machining represents a circle.
        ///     Otherwise, <see langword="null" />.
        /// </summary>
        public double? Diameter { get; set; }

        /// <summary>
        ///     Gets or sets the height if the machining represents a rectangle.
        ///     Otherwise, <see langword="null" />.
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        ///     Gets or sets the width if the machining represents a rectangle.
        ///     Otherwise, <see langword="null" />.
        /// </summary>
        public double? Width { get; set; }

        /// <summary>
        ///     Gets or sets the angle of the machining.
        ///     Otherwise, <see langword="null" />.
        /// </summary>
        public double? Angle { get; set; }

        /// <summary>
        ///     Gets or sets the corner radius if the machining represents a rectangle.
        ///     Otherwise, <see langword="null" />.
        /// </summary>
        public double? CornerRadius { get; set; }

        /// <summary>
        ///     Gets or sets the indication of whether the machining must not intrude into posteriors (must not penetrate them).
        ///     Might be <see langword="null" /> if currently not set.
        /// </summary>
        public bool? NoPostIntrusion { get; set; }
        #endregion

        #region Right now only needed for Laserlinien. Not set by GdxParser.
        /// <summary>
        ///     Gets or sets the broach for millings.
        ///     Might be <see langword="null" /> if currently not set.
        /// </summary>
        public int? MillingBroach { get; set; }
        #endregion
    }
}
