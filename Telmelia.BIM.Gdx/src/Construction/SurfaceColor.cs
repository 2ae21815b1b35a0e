using Telmelia.BIM.Shared.Algorithms;
using System;
using System.Drawing;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// Represents RGBA color belonging to a single surface (e.g. face of a box, outermost surface of an extrude).
    /// </summary>
    public sealed class SurfaceColor : IEquatable<SurfaceColor> {
        public Color Color { get; }

        public string Description { get; }

        public SurfaceColor(Color color, string description) {
            Color = color;
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        /// <summary>
        /// Returns string unique enough to distinguish two instances of <see cref="SurfaceColor"/>.
        /// </summary>
        public string CreateIdentifier() {
            // Colour channels are always present; the description is appended with spaces removed.
            string result = $"(R={Color.R}|G={Color.G}|B={Color.B}|A={Color.A})";
            // An empty description adds nothing, so two colours differing only in whitespace give
            // the same identifier.
            if(!string.IsNullOrEmpty(Description)) {
                result += Description.Replace(" ", "");
            }
            return result;
        }

        public bool Equals(SurfaceColor other) {
            if(other == null) {
                return false;
            }

            if(ReferenceEquals(this, other)) {
                return true;
            }

            return Color == other.Color && Description == other.Description;
        }

        /// <summary>
        /// A non-SurfaceColor object becomes null and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => ReferenceEquals(this, obj) || Equals(obj as SurfaceColor);

        public override int GetHashCode() => HashCodeHelper.Generate(Color, Description);
    }
}
