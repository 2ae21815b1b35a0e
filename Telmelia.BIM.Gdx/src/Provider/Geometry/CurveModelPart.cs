/*
 * Model part whose geometry is a read-only list of paths; the list is required, but the tag may be
 * null as the base class allows.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Construction.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class CurveModelPart : ProvidedModelPart
    {
        public IReadOnlyList<Path> Geometry { get; }

        public CurveModelPart(IReadOnlyList<Path> geometry, object tag = null)
            : base(tag)
        {
            Geometry = geometry ?? throw new ArgumentNullException(nameof(geometry));
        }
    }
}
