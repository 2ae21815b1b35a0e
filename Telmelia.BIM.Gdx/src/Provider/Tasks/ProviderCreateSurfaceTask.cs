/*
 * Runs the resolver to collect the payload's surfaces and then picks the simplest result that can
 * hold them.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Surface;
using System;

namespace Telmelia.BIM.Gdx.Provider.Tasks
{
    public sealed class ProviderCreateSurfaceTask : ProviderTask<IProvidedSurface>
    {
        private readonly SurfaceResolver _resolver;

        public ProviderCreateSurfaceTask(NodePayload node, SurfaceResolver resolver)
            : base(node)
        {
            this._resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public override IProvidedSurface Execute()
        {
            var collector = new PayloadSurfaceCollector();
            this._resolver.ResolveSurfaces(this.Data, collector);
            var partMaterials = collector.GetPartSurfaces();
            // No surfaces at all gives a uniform material with a null surface.
            if (partMaterials.Count == 0)
            {
                return new UniformProvidedMaterial(null);
            }

            // A single untagged surface needs no lookup. A single tagged surface still goes to the
            // dictionary, with no default surface set.
            if (partMaterials.Count == 1 && partMaterials[0].PartTag == null)
            {
                return new UniformProvidedMaterial(partMaterials[0].Surface);
            }

            // The collector already rejected repeated tags, so the dictionary constructor's
            // duplicate checks do not trigger here.
            return new DictionaryProvidedMaterial(partMaterials);
        }
    }
}
