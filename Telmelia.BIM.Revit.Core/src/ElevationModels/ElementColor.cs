/*
 * Describes a colour as a System.Drawing.Color, a LogiKalColorType and a description, and formats
 * it as the description followed by its hex code in parentheses. GetColorOrFallback lets a colour
 * of type LikeElement defer to another colour, and ElementColorGroup uses this for each side.
 */
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Drawing;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElementColor
    {
        public ElementColor(
            Color color,
            LogiKalColorType type,
            string description)
        {
            Color = color;
            Type = type;
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        public Color Color { get; }
        public LogiKalColorType Type { get; }
        public string Description { get; }
        /// <summary>
        /// Only the red, green and blue channels are written, each as two upper-case hex digits,
        /// and alpha is dropped. Empty's Color.Transparent therefore formats as #FFFFFF.
        /// </summary>
        public string RgbHex => "#" + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");

        public string CreateTitle()
        {
            return Description + " (" + RgbHex + ")";
        }

        public override string ToString()
        {
            return CreateTitle();
        }

        public ElementColor GetColorOrFallback(ElementColor fallback)
        {
            if (fallback == null)
            {
                throw new ArgumentNullException(nameof(fallback));
            }

            // Any type other than LikeElement keeps this colour. LikeElement returns the fallback
            // as is, without checking the fallback's own type, so a LikeElement fallback passes
            // through unresolved.
            if (Type != LogiKalColorType.LikeElement)
            {
                return this;
            }

            return fallback;
        }

        /// <summary>
        /// Empty's type is LikeElement, so it always yields to whatever fallback it is given.
        /// </summary>
        public static ElementColor Empty { get; } = new ElementColor(
            Color.Transparent,
            LogiKalColorType.LikeElement,
            string.Empty);
    }
}
