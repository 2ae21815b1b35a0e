namespace Telmelia.BIM.Gdx.Construction.Materials
{
    /// <summary>
    /// The coatings for the <see cref="Tekla.Profile"/>.
    /// </summary>
    public sealed class ProfileCoatings
    {
        /// <summary>
        /// Gets the coating for the inside, e.g. color/surface.
        /// </summary>
        public SurfaceColor InsideCoating { get; }

        /// <summary>
        /// Gets the coating for the outside, e.g. color/surface.
        /// </summary>
        public SurfaceColor OutsideCoating { get; }

        /// <summary>
        /// Gets the coating for the isolator, e.g. color/surface.
        /// </summary>
        public SurfaceColor IsolatorCoating { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileCoatings"/> class.
        /// </summary>
        /// <param name="coating">The coating for the inside, outside and isolator.</param>
        public ProfileCoatings(SurfaceColor coating) : this(coating, coating, coating)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileCoatings"/> class.
        /// </summary>
        /// <param name="insideCoating">The coating for the inside.</param>
        /// <param name="outsideCoating">The coating for the outside.</param>
        /// <param name="isolatorCoating">The coating for the isolator.</param>
        public ProfileCoatings(SurfaceColor insideCoating, SurfaceColor outsideCoating, SurfaceColor isolatorCoating)
        {
            // The values are set only here, so the coatings cannot change after construction; the
            // single-argument constructor gives the same coating to all three.
            InsideCoating = insideCoating;
            OutsideCoating = outsideCoating;
            IsolatorCoating = isolatorCoating;
        }
    }
}
