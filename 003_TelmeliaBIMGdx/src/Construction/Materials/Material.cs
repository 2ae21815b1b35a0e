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
        Steel = 7
    }
}
