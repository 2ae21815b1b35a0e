/*
 * Treats two ElementEntry objects as equal when their captions match, so hash sets keep one entry
 * per caption.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Model
{
    /// <summary>
    /// Enthält Methoden zum Vergleich von gleichen <see cref="ElementEntry"/>-Elementen.
    /// </summary>
    public sealed class ElementEntryComparer : IEqualityComparer<ElementEntry>
    {
        /// <inheritdoc/>
        public bool Equals(ElementEntry x, ElementEntry y)
        {
            // The same reference, or two nulls, counts as equal.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null)
            {
                return false;
            }

            if (y == null)
            {
                return false;
            }

            if (x.GetType() != y.GetType())
            {
                return false;
            }

            // string.Equals is ordinal and case-sensitive, so "Abc" and "abc" stay separate
            // entries.
            return x.Caption.Equals(y.Caption);
        }

        /// <inheritdoc/>
        public int GetHashCode(ElementEntry obj)
        {
            // A null caption hashes to 0.
            if (obj.Caption is null)
            {
                return 0;
            }

            return obj.Caption.GetHashCode();
        }
    }
}
