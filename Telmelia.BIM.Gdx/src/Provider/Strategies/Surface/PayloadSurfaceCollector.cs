/*
 * Gathers surfaces one at a time, each with an optional part tag, and hands them back in insertion
 * order. A null tag marks the surface for all untagged parts. A tag set rejects any repeated tag.
 */
using Telmelia.BIM.Gdx.Construction;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Surface
{
    /// <summary>
    /// Takes up part unrelated surfaces and part specific surfaces.
    /// </summary>
    public sealed class PayloadSurfaceCollector
    {
        private readonly List<PayloadPartSurface> _partSurfaces = new List<PayloadPartSurface>();
        /// <summary>
        /// HashSet holds null as one element, so adding a second untagged surface also throws.
        /// </summary>
        private readonly HashSet<object> _partTags = new HashSet<object>();

        public void AddPartSurface(SurfaceColor surface, object partTag = null)
        {
            if (!this._partTags.Add(partTag))
            {
                throw new ArgumentException($"Duplicate part tag: {partTag}.", nameof(partTag));
            }

            this._partSurfaces.Add(new PayloadPartSurface(surface, partTag));
        }

        public IReadOnlyList<PayloadPartSurface> GetPartSurfaces()
        {
            // Returns the same list object, so later AddPartSurface calls are visible through it.
            return this._partSurfaces;
        }
    }
}
