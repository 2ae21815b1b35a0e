/*
 * State of a warning icon: a severity level, an optional tooltip, and enabled and visible flags,
 * each raising PropertyChanged when assigned. It starts enabled and visible, with the default
 * ResponseSeverity and no tooltip.
 */
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class WarningImageViewModel : NotifyingObject
    {
        private ResponseSeverity _warningLevel = default(ResponseSeverity);
        private string _toolTip = null;

        /// <summary>
        /// Enabled and Visible are independent, and nothing in this class ties them to
        /// WarningLevel.
        /// </summary>
        private bool _enabled = true;
        private bool _visible = true;

        public ResponseSeverity WarningLevel
        {
            get
            {
                return _warningLevel;
            }
            set
            {
                // There is no change check, so assigning the same level notifies again.
                _warningLevel = value;
                base.OnPropertyChanged(nameof(WarningLevel));
            }
        }

        public string ToolTip
        {
            get
            {
                // Null and empty text both come back as null, so the view gets a single value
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
        
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                base.OnPropertyChanged(nameof(Enabled));
            }
        }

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
    }
}
