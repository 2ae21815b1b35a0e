/*
 * Surface that returns one color for every part, with equality based on that color alone.
 */
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Provider.Materials
{
    public sealed class UniformProvidedMaterial : IProvidedSurface
    {
        public UniformProvidedMaterial(SurfaceColor surfaceColor)
        {
            PartSurface = surfaceColor;
        }

        public SurfaceColor PartSurface { get; }

        /// <summary>
        /// The tag is ignored, so whole-part and per-polygon lookups get the same color, which may
        /// be null.
        /// </summary>
        SurfaceColor IProvidedSurface.GetPartSurface(object partTag) => PartSurface;

        private bool Equals(UniformProvidedMaterial other)
        {
            return Equals(PartSurface, other.PartSurface);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Two instances compare equal when object.Equals holds for their colors, which
            // includes the case where both colors are null.
            if (obj.GetType() != GetType()) return false;
            return Equals((UniformProvidedMaterial)obj);
        }
    }
}
