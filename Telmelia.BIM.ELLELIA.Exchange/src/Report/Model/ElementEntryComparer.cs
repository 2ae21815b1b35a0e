/*
 * Compares ElementEntry objects by runtime type and caption, letting hash sets collapse entries
 * that share a caption.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Model
{
    public sealed class ElementEntryComparer : IEqualityComparer<ElementEntry>
    {
        public bool Equals(ElementEntry x, ElementEntry y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x is null)
            {
                return false;
            }
            if (y is null)
            {
                return false;
            }
            // string.Equals compares ordinally, so captions that differ only in case count as
            // distinct.
            return x.GetType() == y.GetType() && x.Caption.Equals(y.Caption);
        }

        public int GetHashCode(ElementEntry obj)
        {
            if (obj.Caption is null)
            {
                return 0;
            }
            return obj.Caption.GetHashCode();
        }
    }
}
