/*
 * One row of the merge table. It has separate column models for the Revit instance, the API
 * instance and a list of action buttons, and each column's content, tooltip and background are set
 * on their own. Tag holds any caller object next to the row and raises PropertyChanged when
 * replaced.
 */
using System.Collections.Generic;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class InstanceMergeEntryViewModel : NotifyingObject
    {
        private object _tag = null;

        public InstanceMergeEntryColumnViewModel<string> RevitInstance { get; } =
            new InstanceMergeEntryColumnViewModel<string>();

        public InstanceMergeEntryColumnViewModel<string> ApiInstance { get; } =
            new InstanceMergeEntryColumnViewModel<string>();

        public InstanceMergeEntryColumnViewModel<IReadOnlyList<ButtonViewModel>> Actions { get; } =
            new InstanceMergeEntryColumnViewModel<IReadOnlyList<ButtonViewModel>>();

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
