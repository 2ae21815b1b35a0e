using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.Algorithms;
using System;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Surface
{
    public sealed class PayloadPartSurface
    {
        /// <summary>
        /// The applicable resolved surface.
        /// </summary>
        public SurfaceColor Surface { get; }

        /// <summary>
        /// The tag of the part associated with the surface. <c>null</c> if <see cref="Surface"/> is designated for all
        /// parts which are not <see cref="PayloadPartSurface"/> instances.
        /// </summary>
        /// <seealso cref="PayloadSurfaceCollector"/>
        public object PartTag { get; }

        public PayloadPartSurface(SurfaceColor surface, object partTag)
        {
            this.Surface = surface;
            this.PartTag = partTag;
        }

        /// <summary>
        /// Value equality over the surface and tag, and consistent with GetHashCode.
        /// </summary>
        public bool Equals(PayloadPartSurface other)
        {
            return Equals(this.Surface, other.Surface) && Equals(this.PartTag, other.PartTag);
        }

        public override bool Equals(object obj)
        {
            return obj is PayloadPartSurface other && this.Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(this.Surface, this.PartTag);
        }
    }
}
