/*
 * Interfaces that group provider events: a batch from one ModelProvider holds groups, and each
 * group lists the events for one Node.
 */
using System.Collections.Generic;

using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public interface IProviderEventBatch
    {
        ModelProvider Sender { get; }

        IEnumerable<IProviderEventGroup> Groups { get; }
    }

    public interface IProviderEventGroup
    {
        Node Affected { get; }

        IEnumerable<IProviderEvent> Events { get; }
    }
}
