/*
 * Bundles what a material export needs: a library name, a target stream and a surface resolver.
 * WavefrontConfiguration writes material data only when this is set and its stream can write.
 */
namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    using System;
    using System.IO;
    using Provider.Materials;

    public sealed class MaterialFormatSpecification
    {
        public MaterialFormatSpecification(string id, Stream target,
            SurfaceResolver surfaceResolver)
        {
            // Only null is rejected, so an empty id passes here, unlike in
            // ObjectFormatSpecification.
            Id = id ?? throw new ArgumentNullException("id");
            Target = target ?? throw new ArgumentNullException("target");
            SurfaceResolver = surfaceResolver ?? throw new ArgumentNullException("surfaceResolver");
        }

        public string Id { get; }
        public Stream Target { get; }
        public SurfaceResolver SurfaceResolver { get; }
    }
}
