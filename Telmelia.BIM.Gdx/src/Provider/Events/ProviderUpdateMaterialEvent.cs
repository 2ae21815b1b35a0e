/*
 * Update event carrying an IProvidedSurface; the constructor rejects null, so Surface is always
 * set.
 */
using System;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Provider.Materials;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public sealed class ProviderUpdateMaterialEvent : ProviderUpdateEvent
    {
        public ProviderUpdateMaterialEvent(IProvidedSurface surface)
        {
            Surface = surface ?? throw new ArgumentNullException(nameof(surface));
        }

        public IProvidedSurface Surface { get; }
    }
}
