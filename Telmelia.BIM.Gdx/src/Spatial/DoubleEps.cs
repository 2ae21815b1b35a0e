namespace Telmelia.BIM.Gdx.Spatial
{
    /// <summary>
    /// Named tolerances for comparing doubles; the number is the count of decimal places that must
    /// agree (Sp7 = 1e-7).
    /// </summary>
    public static class DoubleEps
    {
        public const double Sp7 = 1e-7;
    }
}
