/*
 * One synchronization entry. It pairs a preview model with a merge-table model, both created with
 * the item and never replaced, plus a Tag for caller data that raises PropertyChanged when set.
 */
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class SynchronizationItemViewModel : NotifyingObject
    {
        private object _tag = null;

        public PreviewViewModel PreviewContent { get; } =
            new PreviewViewModel();

        public InstanceMergeViewModel MergeProcess { get; } =
                new InstanceMergeViewModel();

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
                base.OnPropertyChanged(nameof(Tag));
            }
        }
    }
}
