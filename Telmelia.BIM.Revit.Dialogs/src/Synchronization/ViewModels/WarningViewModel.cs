/*
 * Model for a warning banner: a visibility flag, a background brush and the message text, each
 * notifying on every assignment. It starts hidden, with ColorDefaults.WarningBackgroundColor and
 * empty text.
 */
using System.Windows.Media;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class WarningViewModel : NotifyingObject
    {
        private bool _visible = false;
        private Brush _backgroundColor = ColorDefaults.WarningBackgroundColor;
        /// <summary>
        /// Starts empty rather than null, so bindings read a string before any warning is set.
        /// </summary>
        private string _warningText = string.Empty;

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                base.OnPropertyChanged(nameof(Visible));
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
                // Callers can swap in another brush, such as ColorDefaults.ErrorBackgroundColor.
                _backgroundColor = value;
                base.OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string WarningText
        {
            get
            {
                return _warningText;
            }
            set
            {
                _warningText = value;
                base.OnPropertyChanged(nameof(WarningText));
            }
        }
    }
}
