namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// This structure helps to build a mesh (lines).
    /// </summary>
    public readonly struct LineLookup
    {
        /// <summary>
        /// Index A of a lookup table.
        /// </summary>
        public int A { get; }
        /// <summary>
        /// Index B of a lookup table.
        /// </summary>
        public int B { get; }

        /// <summary>
        /// Primary constructor.
        /// </summary>
        /// <param name="a">Index A.</param>
        /// <param name="b">Index B.</param>
        public LineLookup(int a, int b)
        {
            // A and B are indices into the vertex array of the owning geometry. They are not
            // checked here, and GeometryBuilder.Append shifts them.
            A = a;
            B = b;
        }

        /// <summary>
        /// Formats the LineLookup (en-US)
        /// </summary>
        /// <returns>(indexA, indexB)</returns>
        public override string ToString() => $"({A}, {B})";
    }
}
