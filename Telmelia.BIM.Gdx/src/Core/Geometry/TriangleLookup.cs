namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// This structure helps to build a mesh (triangles).
    /// </summary>
    public readonly struct TriangleLookup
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
        /// Index C of a lookup table.
        /// </summary>
        public int C { get; }

        /// <summary>
        /// Primary constructor.
        /// </summary>
        /// <param name="a">Index A.</param>
        /// <param name="b">Index B.</param>
        /// <param name="c">Index C.</param>
        public TriangleLookup(int a, int b, int c)
        {
            // A, B and C are indices into the vertex array. Their order sets the winding. They are
            // not checked against the vertex count.
            A = a;
            B = b;
            C = c;
        }

        /// <summary>
        /// Formats the TriangleLookup (en-US)
        /// </summary>
        /// <returns>(indexA, indexB, indexC)</returns>
        public override string ToString() => $"({A}, {B}, {C})";
    }
}
