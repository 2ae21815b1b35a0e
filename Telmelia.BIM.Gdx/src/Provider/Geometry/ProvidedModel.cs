/*
 * Mutable collection of model parts; each access through the interface's Parts returns a fresh
 * list copy, so changes to that copy do not affect Parts.
 */
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Core.Collections;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class ProvidedModel : IProvidedModel
    {
        IReadOnlyList<IProvidedModelPart> IProvidedModel.Parts => Parts.ToList();

        public GdxList<IProvidedModelPart> Parts { get; } = new GdxList<IProvidedModelPart>();
    }
}
