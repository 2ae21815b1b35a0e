/*
 * Collects provider events raised by one ModelProvider and groups them by affected Node, so each
 * node has at most one ProviderEventGroup. Producers add events through GetOrAddGroup, and
 * consumers read the groups through IProviderEventBatch.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public sealed class ProviderEventBatch : IProviderEventBatch
    {
        public Dictionary<Node, ProviderEventGroup> Groups { get; } = new Dictionary<Node, ProviderEventGroup>();

        public ProviderEventBatch(ModelProvider sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public ModelProvider Sender { get; }

        /// <summary>
        /// Uses the dictionary's key equality; the first call for a node creates and stores its
        /// group, and later calls return that same instance.
        /// </summary>
        public ProviderEventGroup GetOrAddGroup(Node node)
        {
            if (Groups.TryGetValue(node, out var group))
                return group;

            group = new ProviderEventGroup(node);
            Groups.Add(node, group);

            return group;
        }

        /// <summary>
        /// Exposes the live dictionary values, whose enumeration order is not guaranteed.
        /// </summary>
        IEnumerable<IProviderEventGroup> IProviderEventBatch.Groups => Groups.Values;
    }
}
