/*
 * Holds one group of report rows: a caption, its entries, and an already formatted area or length
 * string and U or Psi string. Spacer groups carry an empty entry list.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Model
{
    public sealed class ElementEntryGroup
    {
        public string Caption { get; }

        public IReadOnlyList<ElementEntry> Entries { get; }

        public string AreaLengthValue { get; }

        public string PsiUValue { get; }

        /// <summary>
        /// Every argument is required; null throws ArgumentNullException.
        /// </summary>
        public ElementEntryGroup(string caption, IReadOnlyList<ElementEntry> entries, string areaLengthValue, string psiUValue)
        {
            this.Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            this.Entries = entries ?? throw new ArgumentNullException(nameof(entries));
            this.AreaLengthValue = areaLengthValue ?? throw new ArgumentNullException(nameof(areaLengthValue));
            this.PsiUValue = psiUValue ?? throw new ArgumentNullException(nameof(psiUValue));
        }
    }
}
