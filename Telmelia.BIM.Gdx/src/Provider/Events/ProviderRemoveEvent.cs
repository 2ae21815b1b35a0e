/*
 * IProviderEvent with no data; the node it concerns is held by the ProviderEventGroup that
 * contains it.
 */
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public sealed class ProviderRemoveEvent : IProviderEvent
    {
        public ProviderRemoveEvent()
        {
        }
    }
}
