/*
 * Two parser switches keyed on glazing-bead presence; by default only ApplyIfGlazingBead is on.
 */
namespace Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader
{
    public sealed class ParserDummyGlazingOptions
    {
        public bool ApplyIfNoGlazingBead { get; set; } = false;
        public bool ApplyIfGlazingBead { get; set; } = true;
    }
}
