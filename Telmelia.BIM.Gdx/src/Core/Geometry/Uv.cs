namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// Represents UV coordinates.
    /// </summary>
    public readonly struct Uv
    {
        /// <summary>
        /// U coordinate.
        /// </summary>
        public float U { get; }
        /// <summary>
        /// V coordinate.
        /// </summary>
        public float V { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="u">U coordinate.</param>
        /// <param name="v">V coordinate.</param>
        public Uv(float u, float v)
        {
            // Single-precision texture coordinates. ToString rounds to two decimals, for example
            // (0.50; 1.00).
            U = u;
            V = v;
        }

        /// <summary>
        /// Formats the UV coordinates.
        /// </summary>
        /// <returns>(u; v)</returns>
        public override string ToString() => $"({U:0.00}; {V:0.00})";
    }
}
