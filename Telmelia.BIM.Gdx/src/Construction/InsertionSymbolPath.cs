/*
 * Pairs a path with its insertion-symbol line style; both are required, fixed at construction, and
 * the constructor throws on null for either.
 */
using System;
using Telmelia.BIM.Gdx.Construction.Geometry;

namespace Telmelia.BIM.Gdx.Construction
{
    public sealed class InsertionSymbolPath
    {
        public Path Geometry { get; }
        public InsertionSymbolPathStyle Style { get; }

        public InsertionSymbolPath(Path geometry, InsertionSymbolPathStyle style)
        {
            Geometry = geometry ?? throw new ArgumentNullException(nameof(geometry));
            Style = style ?? throw new ArgumentNullException(nameof(style));
        }
    }
}
