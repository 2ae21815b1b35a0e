using System;
using System.IO;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Serialization.Json;

namespace Telmelia.BIM.Revit.Core.Environment.Settings {
    /// <summary>
    /// Provides load and save functionality for the environment settings.
    /// </summary>
    public sealed class EnvironmentSettingsManager {
        private readonly EnvironmentSettings _environmentSettings;
        private readonly JsonSerializer _serializer = new JsonSerializer();
        private readonly JsonDeserializer _deserializer = new JsonDeserializer();

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentSettingsManager"/> class.
        /// </summary>
        /// <param name="environmentSettings">The environment settings.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if environmentSettings is null.
        /// </exception>
        public EnvironmentSettingsManager(EnvironmentSettings environmentSettings) {
            _environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
        }

        /// <summary>
        /// Writes the environment settings to the default file.
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <returns><c>True</c> if the environment settings data could be written, otherwise <c>false</c>.</returns>
        public bool WriteToFile(Guid configurationKey) {
            return WriteToFile(DefaultFilename(configurationKey));
        }

        /// <summary>
        /// Writes the environment settings to the specified file.
        /// </summary>
        /// <param name="settingsFilename">The file.</param>
        /// <returns>
        /// <c>True</c> if the environment settings data could be written, otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if settingsFilename is null.
        /// </exception>
        public bool WriteToFile(string settingsFilename) {
            if (settingsFilename == null) {
                throw new ArgumentNullException(nameof(settingsFilename));
            }

            // Serialisation comes first, so a failure there never truncates an existing settings
            // file.
            if (!this.WriteToString(out string content)) {
                return false;
            }

            try {
                // WriteAllText overwrites the whole file. Any I/O failure is logged and turned
                // into false instead of being thrown.
                File.WriteAllText(settingsFilename, content);
                return true;
            }
            catch (Exception exception) {
                LoggerSingleton.Instance.AddException(exception);
                return false;
            }
        }

        /// <summary>
        /// Writes the environment settings to a string.
        /// </summary>
        /// <param name="content">The filled content string.</param>
        /// <returns>
        /// <c>True</c> if the environment settings data could be written, otherwise <c>false</c>.
        /// </returns>
        public bool WriteToString(out string content) {
            // content stays null whenever false is returned.
            content = null;
            try {
                content = _serializer.Serialize(_environmentSettings);
                return true;
            }
            catch (Exception exception) {
                LoggerSingleton.Instance.AddException(exception);
                return false;
            }
        }

        /// <summary>
        /// Reads the environment settings from the default file.
        /// </summary>
        /// <param name="configurationKey">The configuration key.</param>
        /// <returns><c>True</c> if the environment settings data could be read, otherwise <c>false</c>.</returns>
        public bool ReadFromFile(Guid configurationKey) {
            return ReadFromFile(DefaultFilename(configurationKey));
        }

        /// <summary>
        /// Reads the environment settings from the specified file.
        /// </summary>
        /// <param name="settingsFilename">The settings file content.</param>
        /// <returns>
        /// <c>True</c> if the environment settings data could be read, otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if settingsFilename is null.
        /// </exception>
        public bool ReadFromFile(string settingsFilename) {
            if (settingsFilename == null) {
                throw new ArgumentNullException(nameof(settingsFilename));
            }

            // A missing file is a normal case such as a first run: it returns false without
            // logging, and the current settings are left unchanged.
            if (!File.Exists(settingsFilename)) {
                return false;
            }

            string content;
            try {
                content = File.ReadAllText(settingsFilename);
            }
            catch (Exception exception) {
                LoggerSingleton.Instance.AddException(exception);
                return false;
            }

            return this.ReadFromString(content);
        }

        /// <summary>
        /// Reads the environment settings from the specified string content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>
        /// <c>True</c> if the environment settings data could be read, otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if content is null.
        /// </exception>
        public bool ReadFromString(string content) {
            if (content == null) {
                throw new ArgumentNullException(nameof(content));
            }

            try {
                // The values are copied into the existing instance rather than replacing it, so
                // everyone holding the reference sees the loaded values. A failure leaves the
                // instance unchanged.
                EnvironmentSettings environmentSettings = _deserializer.Deserialize<EnvironmentSettings>(content);
                _environmentSettings.ApplyFrom(environmentSettings);
                return true;
            }
            catch (Exception exception) {
                LoggerSingleton.Instance.AddException(exception);
                return false;
            }
        }

        /// <summary>
        /// The settings folder for the key is created as a side effect, even by read calls.
        /// </summary>
        public static string DefaultFilename(Guid configurationKey) {
            return Path.Combine(EnvironmentPathManager.GetPluginSettingsDirectory(configurationKey, true), "EnvironmentSettings.json");
        }
    }
}
