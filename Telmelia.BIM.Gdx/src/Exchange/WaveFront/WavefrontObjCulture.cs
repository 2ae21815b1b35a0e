namespace Telmelia.BIM.Gdx.Exchange.WaveFront
{
    using System.Globalization;

    /// <summary>
    /// Represents a culture information for the obj file scope.
    /// </summary>
    public static class WavefrontObjCulture
    {
        public static CultureInfo Create()
        {
            // Cloned because the invariant culture is read-only and cannot be altered in place.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Removes grouping so that large numbers, such as 1234.5, are never split by
            // separators.
            culture.NumberFormat.NumberGroupSeparator = string.Empty;
            return culture;
        }
    }
}
