namespace Telmelia.BIM.Gdx.Construction.Materials
{
    /// <summary>
    ///     Provides methods for creating the material of a <see cref="Section.Polygon"/>.
    /// </summary>
    public static class MaterialFactory
    {
        /// <summary>
        /// The material check string for aluminium.
        /// </summary>
        private const string LkAluminum = "ALUMINUM";

        /// <summary>
        /// The material check string for gasket.
        /// </summary>
        private const string LkGasket = "GASKET";

        /// <summary>
        /// The material check string for steel.
        /// </summary>
        private const string LkSteel = "STEEL";

        /// <summary>
        ///     The material check string for stainless steel.
        /// </summary>
        private const string LkStainlessSteel = "STAINLESS_STEEL";

        /// <summary>
        /// The material check string for isolator.
        /// </summary>
        private const string LkFoam = "FOAM";

        /// <summary>
        /// The material check string for PVC.
        /// </summary>
        private const string LkPvc = "PVC";

        /// <summary>
        /// The material check string for glass.
        /// </summary>
        private const string LkGlass = "GLASS";

        /// <summary>
        /// Creates a <see cref="Material"/>.
        /// </summary>
        /// <param name="materialString">The string that defines the material.</param>
        /// <returns>The <see cref="Material"/>.</returns>
        public static Material Create(string materialString)
        {
            // The match is exact and case sensitive. Any other text, including null, gives
            // Material.Undefined.
            return materialString switch
            {
                LkAluminum => Material.Aluminum,
                LkGasket => Material.Gasket,
                LkSteel => Material.Steel,
                LkStainlessSteel => Material.StainlessSteel,
                LkFoam => Material.Foam,
                LkPvc => Material.Pvc,
                LkGlass => Material.Glass,
                _ => Material.Undefined
            };
        }

        /// <summary>
        /// Converts a <see cref="Material"/> to its string representation.
        /// </summary>
        /// <param name="material">Material to convert.</param>
        /// <returns>The string that represents the <see cref="Material"/>.</returns>
        public static string ToLkString(Material material)
        {
            // Undefined and any value not listed map to an empty string, so Create(ToLkString(x))
            // gives back x only for the listed materials.
            return material switch
            {
                Material.Aluminum => LkAluminum,
                Material.Gasket => LkGasket,
                Material.Steel => LkSteel,
                Material.StainlessSteel => LkStainlessSteel,
                Material.Foam => LkFoam,
                Material.Pvc => LkPvc,
                Material.Glass => LkGlass,
                _ => string.Empty
            };
        }
    }
}
