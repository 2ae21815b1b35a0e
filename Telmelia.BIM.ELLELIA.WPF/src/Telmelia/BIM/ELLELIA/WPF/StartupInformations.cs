/*
 * Immutable context shared by the selection dialogs and the editor: launch mode, data sources,
 * login, customization and settings. Every reference argument is rejected when null. The program
 * icon and branding logo are image caches built on first access from paths under the customization
 * directory and reused afterwards.
 */
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Imaging;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database;
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public sealed class StartupInformations
    {
        /// <summary>
        /// Null until ProgramIcon or BrandingLogo is first read; those getters fill them.
        /// </summary>
        private ImageCache? _programIcon;
        private ImageCache? _brandingLogo;

        public StartupInformations(LaunchMode launchMode, DataAccessorContainerGroup dataAccessorContainerGroup, LoginData loginData, string customizationDirectory, CustomizationModel customizationModel, string settingsDirectory, UserSettings userSettings)
        {
            LaunchMode = launchMode;
            DataAccessorContainerGroup = dataAccessorContainerGroup ?? throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
            LoginData = loginData ?? throw new ArgumentNullException(nameof(loginData));
            CustomizationDirectory = customizationDirectory ?? throw new ArgumentNullException(nameof(customizationDirectory));
            CustomizationModel = customizationModel ?? throw new ArgumentNullException(nameof(customizationModel));
            SettingsDirectory = settingsDirectory ?? throw new ArgumentNullException(nameof(settingsDirectory));
            UserSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
        }

        public LaunchMode LaunchMode { get; }
        public DataAccessorContainerGroup DataAccessorContainerGroup { get; }
        public LoginData LoginData { get; }
        public string CustomizationDirectory { get; }
        public CustomizationModel CustomizationModel { get; }
        public string SettingsDirectory { get; }
        public UserSettings UserSettings { get; }
        /// <summary>
        /// Path.Combine returns the branding path unchanged when it is absolute, so the
        /// customization may point at files outside CustomizationDirectory.
        /// </summary>
        public ImageCache ProgramIcon => _programIcon ?? (_programIcon = new ImageCache(Path.Combine(CustomizationDirectory, CustomizationModel.Branding.ProgramIcon)));
        public ImageCache BrandingLogo => _brandingLogo ?? (_brandingLogo = new ImageCache(Path.Combine(CustomizationDirectory, CustomizationModel.Branding.BrandingLogo)));
    }
}
