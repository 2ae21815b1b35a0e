using System;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Provides view data for partial settings.
    /// </summary>
    public abstract class PartialSettingsViewModel : NotifyingObject
    {
        private string _groupTitle;
        /// <summary>
        /// Defaults to true, so a section is available unless it is switched off.
        /// </summary>
        private bool _settingsAvailable = true;

        protected PartialSettingsViewModel(EnvironmentSettings environmentSettings)
        {
            EnvironmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
        }

        protected EnvironmentSettings EnvironmentSettings { get; }

        public bool SettingsAvailable
        {
            get => _settingsAvailable;
            set
            {
                _settingsAvailable = value;
                OnPropertyChanged(nameof(SettingsAvailable));
            }
        }

        public string GroupTitle
        {
            get => _groupTitle;
            set
            {
                _groupTitle = value;
                OnPropertyChanged(nameof(GroupTitle));
            }
        }
    }
}
