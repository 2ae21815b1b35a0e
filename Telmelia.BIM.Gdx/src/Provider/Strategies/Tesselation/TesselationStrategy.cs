/*
 * Maps each simplification level to one tesselator and uses a supplied function to list the levels
 * that apply to a payload. A caller gets the levels from GetLods, checks each with Supports and
 * fetches the tesselator with Get. Add together with IEnumerable lets collection-initializer
 * syntax fill the map.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    public sealed class TesselationStrategy : IEnumerable<KeyValuePair<LogiKalSimplificationLevel, ITesselator>>
    {
        /// <summary>
        /// Runs on every GetLods call. Its result is returned as is and is not filtered to the
        /// registered levels.
        /// </summary>
        private readonly Func<NodePayload, IEnumerable<LogiKalSimplificationLevel>> _lodFactory;
        private readonly IDictionary<LogiKalSimplificationLevel, ITesselator> _tesselators = new Dictionary<LogiKalSimplificationLevel, ITesselator>();

        public TesselationStrategy(Func<NodePayload, IEnumerable<LogiKalSimplificationLevel>> lodFactory)
        {
            this._lodFactory = lodFactory ?? throw new ArgumentNullException(nameof(lodFactory));
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the level is already registered, whereas the
        /// indexer setter replaces the entry.
        /// </summary>
        public void Add(LogiKalSimplificationLevel lod, ITesselator tesselator)
        {
            this._tesselators.Add(lod, tesselator);
        }

        public bool Remove(LogiKalSimplificationLevel lod)
        {
            return this._tesselators.Remove(lod);
        }

        public bool Contains(LogiKalSimplificationLevel lod)
        {
            return this._tesselators.ContainsKey(lod);
        }

        public void Clear()
        {
            this._tesselators.Clear();
        }

        public ITesselator this[LogiKalSimplificationLevel lod]
        {
            get => this._tesselators[lod];
            set => this._tesselators[lod] = value;
        }

        public bool Supports(NodePayload target, LogiKalSimplificationLevel lod)
        {
            // The ContainsKey check keeps the indexer from throwing for an unregistered level.
            // After that, the tesselator itself decides whether it accepts the payload.
            return this._tesselators.ContainsKey(lod) && this._tesselators[lod].Supports(target, lod);
        }

        public IEnumerable<LogiKalSimplificationLevel> GetLods(NodePayload target)
        {
            return this._lodFactory(target);
        }

        public ITesselator Get(NodePayload target, LogiKalSimplificationLevel lod)
        {
            // Looks up by level only and throws KeyNotFoundException for an unregistered level, so
            // Supports should be checked first.
            return this._tesselators[lod];
        }

        public IEnumerator<KeyValuePair<LogiKalSimplificationLevel, ITesselator>> GetEnumerator()
        {
            return this._tesselators.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
