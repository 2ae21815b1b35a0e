namespace Telmelia.BIM.Gdx.Construction.Materials
{
    /// <summary>
    /// Part materials. Undefined is the default value of 0.
    /// </summary>
    public enum Material
    {
        Undefined = 0,
        Aluminum = 1,
        Foam = 2,
        Gasket = 3,
        Glass = 4,
        Pvc = 5,
        StainlessSteel = 6,
        Steel = 7,
        Timber = 8,
        Plastic = 9,
        Rubber = 10,
        Other = 11,
        Placeholder = 12,

        // Further names the exporters use for the materials above.
        Aluminium = Aluminum,
        Wood = Timber,
        Unknown = Undefined,
        /// <summary>
        /// The material of every part whose LogiKal material type has none of its own.
        /// </summary>
        Gdx = Other
    }
}
