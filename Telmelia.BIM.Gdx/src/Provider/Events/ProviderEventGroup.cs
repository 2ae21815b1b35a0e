/*
 * Pairs one affected Node with the events raised for it. The GdxList is public so events can be
 * added, while the interface exposes it only as an enumerable.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Core.Collections;
using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    public sealed class ProviderEventGroup : IProviderEventGroup
    {
        public ProviderEventGroup(Node affected)
        {
            Affected = affected ?? throw new ArgumentNullException(nameof(affected));
        }

        public Node Affected { get; }

        public GdxList<IProviderEvent> Events { get; } = new GdxList<IProviderEvent>();

        IEnumerable<IProviderEvent> IProviderEventGroup.Events => Events;
    }
}
