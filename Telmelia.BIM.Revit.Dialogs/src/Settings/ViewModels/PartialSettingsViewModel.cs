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

    /// <summary>
    /// Serves as the base class for other ViewModels exposing settings.
    /// </summary>
    /// <typeparam name="T">
    /// Provides the type of setting represented by a Model, which will always be referred to
    /// as <see cref="PartialSettingsViewModel{T}.SettingsModel"/> here.
    /// </typeparam>
    public abstract class PartialSettingsViewModel<T> : NotifyingObject where T: class, new()
    {
        /// <summary>
        /// Stays null until a caller assigns a title; the base class sets no default.
        /// </summary>
        private string _groupTitle;
        /// <summary>
        /// Defaults to true so a panel is usable unless a derived class or caller switches it off.
        /// </summary>
        private bool _settingsAvailable = true;

        /// <summary>
        /// Initiates a new instance of <see cref="PartialSettingsViewModel{T}" />.
        /// </summary>
        /// <param name="settingsModel">
        /// A <see cref="PartialSettingsViewModel{T}.SettingsModel"/>. Must not be null.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="settingsModel"/> is null.
        /// </exception>
        protected PartialSettingsViewModel(T settingsModel)
        {
            // Rejects null at construction so SettingsModel can be used by derived classes without
            // further null checks.
            SettingsModel = settingsModel ?? throw new ArgumentNullException(nameof(settingsModel));
        }

        /// <summary>
        /// Provides the underlying setting expressed as a <typeparamref name="T" />; available for derived classes.
        /// </summary>
        /// <value>
        /// A <typeparamref name="T" />.
        /// </value>
        protected T SettingsModel { get; }

        /// <summary>
        /// Provides whether or not settings are available.
        /// </summary>
        /// <value>
        /// True when settings are available; otherwise false.
        /// </value>
        /// <remarks>
        /// This property can be altered if certain dependencies are not met.
        /// </remarks>
        public bool SettingsAvailable
        {
            get => _settingsAvailable;

            // Raises PropertyChanged on every assignment, even when the value is unchanged, so
            // bound controls re-read it each time.
            set
            {
                _settingsAvailable = value;
                OnPropertyChanged(nameof(SettingsAvailable));
            }
        }

        /// <summary>
        /// The title for the underlying setting.
        /// </summary>
        public string GroupTitle
        {
            get => _groupTitle;
            // Like SettingsAvailable, this notifies on every set without comparing against the
            // current title.
            set
            {
                _groupTitle = value;
                OnPropertyChanged(nameof(GroupTitle));
            }
        }
    }
}
