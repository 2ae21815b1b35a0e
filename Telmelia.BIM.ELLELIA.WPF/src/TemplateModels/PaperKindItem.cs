/*
 * Pairs a printing PaperKind value with its display name.
 */
using System.Drawing.Printing;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class PaperKindItem
    {
        public PaperKind PaperKind { get; }

        public string DisplayedName { get; }

        public PaperKindItem(PaperKind paperKind)
        {
            PaperKind = paperKind;

            // The general format gives the enum member name, or the number when the value has no
            // named member.
            DisplayedName = paperKind.ToString("g");
        }
    }
}
