/*
 * Creates a JSON-backed SettingsManager whose file sits in an existing directory and is named
 * after the settings type; for example, UserSettings is stored as UserSettings.json. A missing
 * directory raises an exception and is not created here.
 */
using Telmelia.BIM.Shared.Serialization.Json;
using System;
using System.IO;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public static class SettingsManagerFactory
    {
        public static SettingsManager<T> CreateDefault<T>(string settingsDirectory)
            where T : ISettings<T>, new()
        {
            if (settingsDirectory == null) throw new ArgumentNullException(nameof(settingsDirectory));
            if (!Directory.Exists(settingsDirectory)) throw new DirectoryNotFoundException($"Directory '{settingsDirectory}' not found.");

            var settingsFilename = $"{typeof(T).Name}.json";
            var filename = Path.Combine(settingsDirectory, settingsFilename);

            var serializer = new JsonSerializer();
            var deserializer = new JsonDeserializer();

            return new SettingsManager<T>(serializer, deserializer, filename);
        }
    }
}
