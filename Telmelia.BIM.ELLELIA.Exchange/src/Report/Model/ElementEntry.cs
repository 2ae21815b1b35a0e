/*
 * Holds one caption line of a report group, such as a profile or filling name; the caption must
 * not be null.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Model
{
    public sealed class ElementEntry
    {
        public string Caption { get; }

        public ElementEntry(string caption)
        {
            this.Caption = caption ?? throw new ArgumentNullException(nameof(caption));
        }
    }
}
