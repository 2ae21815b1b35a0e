/*
 * Holds the optional object and material export targets. Each Need flag is true only when its
 * target is set and that target's stream reports CanWrite.
 */
namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    public sealed class WavefrontConfiguration
    {
        // Technical.

        public ObjectFormatSpecification ObjectFormatTarget { get; set; }
        public MaterialFormatSpecification MaterialFormatTarget { get; set; }

        // Util.

        public bool NeedToWriteObjectData => ObjectFormatTarget != null &&
                                             ObjectFormatTarget.Target.CanWrite;

        /// <summary>
        /// Target is never null here, because MaterialFormatSpecification rejects a null stream.
        /// </summary>
        public bool NeedToWriteMaterialData => MaterialFormatTarget != null && MaterialFormatTarget.Target.CanWrite;
    }
}
