/*
 * Combines tesselator parts into one tesselator that is filled and emptied like a collection. A
 * payload is tesselated by the first part, in the set's enumeration order, that supports it at the
 * given level. Change events and operation scopes are passed straight through to the underlying
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Core.Collections;
using Telmelia.BIM.Gdx.Core.Op;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Provider.Tesselation
{
#pragma warning disable 1591
    public sealed class CompoundTesselator : ITesselator, IEnumerable<ITesselatorPart>
    {
        private readonly GdxHashSet<ITesselatorPart> _parts = new GdxHashSet<ITesselatorPart>();

        /// <summary>
        /// Subscriptions are forwarded to the part set, so handlers fire on the set's own change
        /// notifications.
        /// </summary>
        public event Action<IChangeable> Changed { add { _parts.Changed += value; } remove { _parts.Changed -= value; } }


        public IEnumerator<ITesselatorPart> GetEnumerator() => _parts.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_parts).GetEnumerator();

        public void Add(ITesselatorPart data) => _parts.Add(data);

        public void Add(IEnumerable<ITesselatorPart> data) => _parts.Add(data);

        public void Add(params ITesselatorPart[] data) => _parts.Add(data);

        public bool Remove(ITesselatorPart data) => _parts.Remove(data);

        public int Remove(Predicate<ITesselatorPart> match) => _parts.Remove(match);

        public void Clear() => _parts.Clear();

        public int Count => _parts.Count;

        public IOperationScope AcquireOperationScope(OperationBehavior behavior) => _parts.AcquireOperationScope(behavior);

        /// <summary>
        /// Returns null when no part supports the payload at this level.
        /// </summary>
        public PayloadTessellation Tesselate(NodePayload node, LogiKalSimplificationLevel level)
                => _parts.FirstOrDefault(part => part.Supports(node, level))?.Tesselate(node, level);

        public bool Supports(NodePayload node, LogiKalSimplificationLevel lod) => _parts.Any(x => x.Supports(node, lod));
    }
#pragma warning restore 1591
}
