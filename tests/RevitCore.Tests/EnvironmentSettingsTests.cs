/*
 * Round-trips the plug-in's settings through EnvironmentSettingsManager. The first test writes
 * settings under a fresh Guid key and reads them into a new object. It then checks that a clone is
 * independent and that applying a fresh default instance resets the live values, and finally
 * deletes the key's settings directory. The second test checks that a missing file and a truncated
 * JSON file both fail to load and leave the current values unchanged.
 */
using System;
using System.IO;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The plug-in's settings as its start-up, shutdown and settings job handle them.
    /// </summary>
    public sealed class EnvironmentSettingsTests
    {
        [Fact]
        public void Settings_WrittenUnderTheConfigurationKey_ReadBack_AndReset()
        {
            // A fresh key per run keeps this test's settings directory apart from other runs; the
            // finally block removes it.
            var key = Guid.NewGuid();
            try
            {
                var settings = new EnvironmentSettings
                {
                    ApiPath = @"C:\LogiKal",
                    ApiUseTcpConnection = true,
                    SillHeightWindows = 750,
                    ImportModelType = ImportModelType.Tessellated,
                    UserDefinedLanguage = 1031,
                    EmergencySymbol = EmergencySymbol.ArrowSymbols,
                    PinElements = false
                };
                Assert.True(new EnvironmentSettingsManager(settings).WriteToFile(key));

                var loaded = new EnvironmentSettings();
                Assert.True(new EnvironmentSettingsManager(loaded).ReadFromFile(key));
                Assert.Equal(@"C:\LogiKal", loaded.ApiPath);
                Assert.True(loaded.ApiUseTcpConnection);
                Assert.Equal(750, loaded.SillHeightWindows);
                Assert.Equal(ImportModelType.Tessellated, loaded.ImportModelType);
                Assert.Equal(EmergencySymbol.ArrowSymbols, loaded.EmergencySymbol);
                Assert.Equal(1031, loaded.UserDefinedLanguage);
                Assert.False(loaded.PinElements);

                // The settings job edits a clone and, on reset, applies fresh defaults to the live settings.
                var edited = (EnvironmentSettings)loaded.Clone();
                edited.SillHeightWindows = 1;
                // The clone is separate: changing it leaves the loaded value at 750.
                Assert.Equal(750, loaded.SillHeightWindows);
                loaded.ApplyFrom(new EnvironmentSettings());
                // A new EnvironmentSettings carries the defaults, so ApplyFrom overwrites each
                // checked value: sill height 915, pinning on, no language and an empty API path.
                Assert.Equal(915, loaded.SillHeightWindows);
                Assert.True(loaded.PinElements);
                Assert.Null(loaded.UserDefinedLanguage);
                Assert.Equal(string.Empty, loaded.ApiPath);
            }
            finally
            {
                // Deletes the key's directory recursively even when an assertion failed;
                // Directory.Delete throws if the directory was never created.
                Directory.Delete(EnvironmentPathManager.GetPluginSettingsDirectory(key, false), true);
            }
        }

        [Fact]
        public void MissingOrBrokenFile_LeavesTheCurrentValues()
        {
            var settings = new EnvironmentSettings { SillHeightDoors = 42 };
            var manager = new EnvironmentSettingsManager(settings);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

            // No file exists yet under the fresh name, so the read must report false.
            Assert.False(manager.ReadFromFile(file));
            // Truncated JSON with no value after the property name.
            File.WriteAllText(file, "{ \"SillHeightDoors\": ");
            try
            {
                Assert.False(manager.ReadFromFile(file));
            }
            finally
            {
                File.Delete(file);
            }

            // The value 42 survives both failed reads.
            Assert.Equal(42, settings.SillHeightDoors);
        }
    }
}
