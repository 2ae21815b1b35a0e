/*
 * Holds the line keywords of Wavefront object files. The object writer starts each comment,
 * object, group, vertex, face, line and material line with one of them.
 */
namespace Telmelia.BIM.Gdx.Exchange.WaveFront
{
    /// <summary>
    /// Represents a helper class for working with Wavefront obj files.
    /// </summary>
    public static class WavefrontObjIdentifiers
    {
        public static string Comment => "#";
        public static string Object => "o";
        public static string Group => "g";
        public static string MatLibDeclaration => "mtllib";
        public static string MatLibUsage => "usemtl";
        public static string Vertex => "v";
        public static string VertexNormal => "vn";
        public static string TextureCoordinate => "vt";
        /// <summary>
        /// WriteGeometry writes face indices as negatives counted back from the last vertex line:
        /// with 4 vertices, index 1 becomes -3.
        /// </summary>
        public static string Face => "f";
        public static string Line => "l";
    }
}
