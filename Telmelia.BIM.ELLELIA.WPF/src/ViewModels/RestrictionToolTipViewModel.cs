/*
 * Holds the restriction-violation message that RendererViewModel fills in before showing the
 * tooltip; BeforeShow adds no preparation.
 */
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantOverriddenMember")]
    public sealed class RestrictionToolTipViewModel: CustomToolTipViewModel
    {
        public ObservableObject<string> Description { get; } = new();

        protected override void BeforeShow()
        {
            // Do nothing
        }
    }
}
