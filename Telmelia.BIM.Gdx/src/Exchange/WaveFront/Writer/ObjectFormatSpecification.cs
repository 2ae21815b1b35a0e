/*
 * Bundles what an object export needs: a non-empty id, a target stream and a tesselation strategy.
 * The constructor checks each argument, so none of the properties is null afterwards.
 */
namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    using System;
    using System.IO;
    using Provider.Strategies.Tesselation;

    public sealed class ObjectFormatSpecification
    {
        public ObjectFormatSpecification(string id, Stream target, TesselationStrategy tesselator)
        {
            // An empty id is rejected too, but it is still reported as an ArgumentNullException.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            Id = id;
            Target = target ?? throw new ArgumentNullException("target");
            Tesselator = tesselator ?? throw new ArgumentNullException("tesselator");
        }

        public string Id { get; }
        public Stream Target { get; }
        public TesselationStrategy Tesselator { get; }
    }
}
