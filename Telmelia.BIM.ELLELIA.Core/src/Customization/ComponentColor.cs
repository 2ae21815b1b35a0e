/*
 * Pairs a color name with its hex text; both start as null.
 */
namespace Telmelia.BIM.ELLELIA.Core.Customization
{
    public sealed class ComponentColor
    {
        public string Name { get; set; }
        public string HexValue { get; set; }
    }
}
