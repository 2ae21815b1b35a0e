/*
 * One bindable cell of a merge row. It holds content of any type T plus a tooltip and a background
 * brush, and each raises PropertyChanged when assigned. The background starts as
 * ColorDefaults.DefaultBackgroundColor.
 */
using System.Windows.Media;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class InstanceMergeEntryColumnViewModel<T> : NotifyingObject
    {
        private Brush _backgroundColor = ColorDefaults.DefaultBackgroundColor;
        /// <summary>
        /// For reference types such as string or the button list, this starts as null.
        /// </summary>
        private T _content = default;
        private string _toolTip = null;

        public T Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                base.OnPropertyChanged(nameof(Content));
            }
        }

        public string ToolTip
        {
            get
            {
                // Null and empty tooltips both read back as null, so the view gets a single value
                // meaning "no tooltip".
                if (!string.IsNullOrEmpty(_toolTip))
                {
                    return _toolTip;
                }

                return null;
            }
            set
            {
                _toolTip = value;
                base.OnPropertyChanged(nameof(ToolTip));
            }
        }

        public Brush BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                base.OnPropertyChanged(nameof(BackgroundColor));
            }
        }
    }
}
