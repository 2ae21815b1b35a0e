/*
 * Gathers every settings group into one object, so SettingsManager can store all of them as a
 * single file. ApplyFrom passes each group to that group's own ApplyFrom, which makes the copy
 * deep: the file list and the show-again entries are copied, and each wall section template is
 * cloned. The group properties are get-only, so the group instances are never swapped.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class UserSettings : ISettings<UserSettings>
    {
        public UserSettings()
        {
        }

        public GeneralSettings GeneralSettings { get; } = new GeneralSettings();

        public FileSettings FileSettings { get; } = new FileSettings();

        public ShowAgainSettings ShowAgainSettings { get; } = new ShowAgainSettings();

        public WallSectionSettings WallSectionSettings { get; } = new WallSectionSettings();

        public ColorSettings ColorSettings { get; } = new ColorSettings();

        public ExportSettings ExportSettings { get; } = new ExportSettings();

        public void ApplyFrom(UserSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            GeneralSettings.ApplyFrom(fromSettings.GeneralSettings);
            FileSettings.ApplyFrom(fromSettings.FileSettings);
            ShowAgainSettings.ApplyFrom(fromSettings.ShowAgainSettings);
            WallSectionSettings.ApplyFrom(fromSettings.WallSectionSettings);
            ColorSettings.ApplyFrom(fromSettings.ColorSettings);
            ExportSettings.ApplyFrom(fromSettings.ExportSettings);
        }
    }
}
