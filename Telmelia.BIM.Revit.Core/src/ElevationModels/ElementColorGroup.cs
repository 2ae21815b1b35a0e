/*
 * Pairs an inside and an outside ElementColor, both required to be non-null. Each side is resolved
 * against a fallback group on its own.
 */
using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class ElementColorGroup
    {
        public ElementColorGroup(
            ElementColor inside,
            ElementColor outside)
        {
            Inside = inside ?? throw new ArgumentNullException(nameof(inside));
            Outside = outside ?? throw new ArgumentNullException(nameof(outside));
        }

        public ElementColor Inside { get; }
        public ElementColor Outside { get; }

        public ElementColorGroup GetColorGroupFallback(ElementColorGroup fallback)
        {
            if (fallback == null)
            {
                throw new ArgumentNullException(nameof(fallback));
            }

            // Because each side resolves separately, a group can keep its own inside colour while
            // taking the outside colour from the fallback. A new group is returned, and neither
            // input is changed.
            var inside = Inside.GetColorOrFallback(fallback.Inside);
            var outside = Outside.GetColorOrFallback(fallback.Outside);
            return new ElementColorGroup(inside, outside);
        }

        /// <summary>
        /// Both sides are LikeElement, so resolving Empty returns a group built from the fallback's
        /// two colours.
        /// </summary>
        public static ElementColorGroup Empty { get; } = new ElementColorGroup(
            ElementColor.Empty,
            ElementColor.Empty);
    }
}
