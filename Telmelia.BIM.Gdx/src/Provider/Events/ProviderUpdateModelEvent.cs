/*
 * Update event carrying an IProvidedModel; the constructor rejects null, so Model is always set.
 */
using System;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Provider.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public sealed class ProviderUpdateModelEvent : ProviderUpdateEvent
    {
        public ProviderUpdateModelEvent(IProvidedModel model)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        public IProvidedModel Model { get; }
    }
}
