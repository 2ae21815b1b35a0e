/*
 * Holds the line keywords of Wavefront material files. The material writer starts each line it
 * emits with one of them, then a space and the values.
 */
namespace Telmelia.BIM.Gdx.Exchange.WaveFront
{
    /// <summary>
    /// Represents a helper class for working with Wavefront mtl files.
    /// </summary>
    public static class WavefrontMtlIdentifiers
    {
        public static string Comment => "#";
        public static string NewMtl => "newmtl";
        public static string ColorAmbient => "Ka";
        public static string ColorDiffuse => "Kd";
        public static string ColorSpecular => "Ks";
        /// <summary>
        /// WriteColorSpecular writes this line right after the Ks line, with a weight from 0 to
        /// 1000.
        /// </summary>
        public static string ColorSpecularWeight => "Ns";
        public static string Dissolved => "d";
        public static string Transparency => "Tr";
        public static string IlluminationModel => "illum";
    }
}
