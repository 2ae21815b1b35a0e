using System;
using System.IO;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Serialization.IO;
using Telmelia.BIM.Shared.Serialization.Json;

namespace Telmelia.BIM.Revit.Core.Environment
{
    /// <summary>
    ///     Holds settings for the revit environment
    /// </summary>
    public sealed class EnvironmentSettings : ISettings<EnvironmentSettings>, ICloneable
    {
        /// <summary>
        /// </summary>
        public ApiSettings ApiSettings { get; } = new ApiSettings();

        /// <summary>
        /// </summary>
        public SynchronizationSettings SynchronizationSettings { get; } = new SynchronizationSettings();

        /// <summary>
        /// </summary>
        public FamilyHistorySettings FamilyHistorySettings { get; } = new FamilyHistorySettings();

        /// <summary>
        /// </summary>
        public SillHeightSettings SillHeightSettings { get; } = new SillHeightSettings();

        /// <summary>
        /// </summary>
        public CrossSectionSettings CrossSectionSettings { get; } = new CrossSectionSettings();

        /// <summary>
        /// </summary>
        public DetailSettings DetailSettings { get; } = new DetailSettings();

        /// <summary>
        /// </summary>
        public PinElementSettings PinElementSettings { get; } = new PinElementSettings();

        /// <summary>
        /// </summary>
        public PlacementSettings PlacementSettings { get; } = new PlacementSettings();

        /// <summary>
        /// </summary>
        public ParameterSettings ParameterSettings { get; } = new ParameterSettings();

        /// <summary>
        /// </summary>
        public InsertionSymbolSettings InsertionSymbolSettings { get; } = new InsertionSymbolSettings();

        /// <summary>
        /// </summary>
        public LanguageSettings LanguageSettings { get; } = new LanguageSettings();

        /// <summary>
        /// </summary>
        public EmergencySymbolSettings EmergencySymbolSettings { get; } = new EmergencySymbolSettings();

        /// <summary>
        ///     Applies all settings from the provided instance
        /// </summary>
        public void ApplyFrom(EnvironmentSettings fromSettings)
        {
            // The null check runs before any group is touched, so a null source leaves every value
            // here unchanged.
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Each group is copied into this instance's own get-only child object instead of being
            // replaced. References already held to a group therefore stay valid and see the new
            // values. If one group's ApplyFrom throws, the groups above it in this list already
            // hold the new values.
            this.ApiSettings.ApplyFrom(fromSettings.ApiSettings);
            this.SynchronizationSettings.ApplyFrom(fromSettings.SynchronizationSettings);
            this.FamilyHistorySettings.ApplyFrom(fromSettings.FamilyHistorySettings);
            this.SillHeightSettings.ApplyFrom(fromSettings.SillHeightSettings);
            this.CrossSectionSettings.ApplyFrom(fromSettings.CrossSectionSettings);
            this.DetailSettings.ApplyFrom(fromSettings.DetailSettings);
            this.PinElementSettings.ApplyFrom(fromSettings.PinElementSettings);
            this.PlacementSettings.ApplyFrom(fromSettings.PlacementSettings);
            this.ParameterSettings.ApplyFrom(fromSettings.ParameterSettings);
            this.InsertionSymbolSettings.ApplyFrom(fromSettings.InsertionSymbolSettings);
            this.LanguageSettings.ApplyFrom(fromSettings.LanguageSettings);
            this.EmergencySymbolSettings.ApplyFrom(fromSettings.EmergencySymbolSettings);
        }

        /// <summary>
        ///     Deep clones the settings instance
        /// </summary>
        public object Clone()
        {
            // The fresh instance owns its own group objects, and nested groups copy into their own
            // children too. The clone shares no settings object with this one, so editing either
            // leaves the other alone.
            var result = new EnvironmentSettings();
            result.ApplyFrom(this);
            return result;
        }

        /// <summary>
        ///     Persists the current settings as file
        /// </summary>
        /// <param name="configurationKey"> the configuration designator </param>
        public void Write(Guid configurationKey)
        {
            // The same key always maps to the same path, so Write(key) and Read(key) use one file.
            this.Write(DefaultFilename(configurationKey));
        }

        /// <summary>
        ///     Persists the current settings as file
        /// </summary>
        /// <param name="settingsFilename"> </param>
        public void Write(string settingsFilename)
        {
            if (settingsFilename == null)
            {
                throw new ArgumentNullException(nameof(settingsFilename));
            }

            // Unlike Read, nothing here catches errors, so serialization or file exceptions reach
            // the caller.
            var writer = new SerializationFileWriter(new JsonSerializer());
            writer.WriteToTextFile(settingsFilename, this);
        }

        /// <summary>
        ///     Reads settings from a file, overwriting the provided settings instance
        /// </summary>
        /// <param name="configurationKey"> the configuration designator </param>
        /// <returns> true if deserialization was successfull </returns>
        public bool Read(Guid configurationKey)
        {
            return this.Read(DefaultFilename(configurationKey));
        }

        /// <summary>
        ///     Reads settings from a file, overwriting the provided settings instance
        /// </summary>
        /// <param name="settingsFilename"> </param>
        /// <returns> true if deserialization was successfull </returns>
        public bool Read(string settingsFilename)
        {
            if (settingsFilename == null)
            {
                throw new ArgumentNullException(nameof(settingsFilename));
            }

            // A missing file returns false and leaves the current values untouched, so defaults or
            // previously applied values stay in effect.
            var fileExists = File.Exists(settingsFilename);
            if (!fileExists)
            {
                return false;
            }

            var reader = new DeserializationFileReader(new JsonDeserializer());
            try
            {
                // The file is deserialized into a separate instance before applying. A parse
                // failure therefore changes nothing here, and any exception is logged and reported
                // as false instead of thrown.
                var deserializedSettings = reader.ReadFromTextFile<EnvironmentSettings>(settingsFilename);
                this.ApplyFrom(deserializedSettings);
                return true;
            }
            catch (Exception ex)
            {
                LoggerSingleton.Instance.AddException(ex);
                return false;
            }
        }

        /// <summary>
        ///     Determines the default filename from used plugin id value. Value needs to be located in the settings directory.
        /// </summary>
        /// <param name="configurationKey"> the configuration designator </param>
        public static string DefaultFilename(Guid configurationKey)
        {
            // Each plugin id gets its own settings directory with the fixed file name
            // EnvironmentSettings.json.
            var settingsDirectory = EnvironmentPathManager.GetPluginSettingsDirectory(configurationKey, true);
            return Path.Combine(settingsDirectory, "EnvironmentSettings.json");
        }
    }
}
