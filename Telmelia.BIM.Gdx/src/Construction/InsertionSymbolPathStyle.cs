using System;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.Algorithms;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Path style for insertion symbol.
    /// </summary>
    public sealed class InsertionSymbolPathStyle : IEquatable<InsertionSymbolPathStyle>
    {
        /// <summary>
        /// Default line thickness.
        /// </summary>
        public const float DefaultWidth = 1f;
        /// <summary>
        /// Default front (except hidden) line pattern.
        /// </summary>
        public const LogiKalLinePattern DefaultFrontPattern = LogiKalLinePattern.Continuous;
        /// <summary>
        /// Default back (hidden) line pattern.
        /// </summary>
        public const LogiKalLinePattern DefaultBackPattern = LogiKalLinePattern.Dashed;

        /// <summary>
        /// Thickness [m].
        /// </summary>
        public float Width { get; }
        /// <summary>
        /// Style if surface faces <see cref="Vector3D.UnitY"/> - towards "front".
        /// </summary>
        public LogiKalLinePattern FrontPattern { get; }
        /// <summary>
        /// Style if surface faces <see cref="Vector3D.NegativeUnitY"/> - towards "back".
        /// </summary>
        public LogiKalLinePattern BackPattern { get; }

        /// <summary>
        /// Sets default values.
        /// </summary>
        public InsertionSymbolPathStyle() : this(DefaultWidth, DefaultFrontPattern, DefaultBackPattern) { }

        /// <summary>
        /// Constructor for custom style.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when line width is less than zero.</exception>
        public InsertionSymbolPathStyle(float width, LogiKalLinePattern frontPattern, LogiKalLinePattern backPattern)
        {
            // Zero width is allowed. Only negative values throw.
            if (width < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(width), width, "Must be greater than or equal to zero.");
            }
            Width = width;
            FrontPattern = frontPattern;
            BackPattern = backPattern;
        }

        public bool Equals(InsertionSymbolPathStyle other)
        {
            if (other is null) return false;
            // Width is compared exactly as a float. The same three fields feed GetHashCode, so
            // equal styles hash equally.
            return Width.Equals(other.Width) 
                   && FrontPattern.Equals(other.FrontPattern) 
                   && BackPattern.Equals(other.BackPattern);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only the exact runtime type counts as equal.
            if (obj.GetType() != GetType()) return false;
            return Equals((InsertionSymbolPathStyle) obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(Width, FrontPattern, BackPattern);
        }

        /// <summary>
        /// Provides default object.
        /// </summary>
        public static InsertionSymbolPathStyle Default = new InsertionSymbolPathStyle();
    }
}
