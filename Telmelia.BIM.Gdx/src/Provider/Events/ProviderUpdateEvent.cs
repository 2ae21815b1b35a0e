/*
 * Abstract base for update events; its protected constructor means only subclasses can create
 * instances.
 */
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public abstract class ProviderUpdateEvent : IProviderEvent
    {
        protected ProviderUpdateEvent()
        {
        }
    }
}
