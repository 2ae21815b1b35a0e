/*
 * Reads the list of installed plugins from the current user's registry. An Installations subkey
 * under a fixed per-user key maps GUID value names to configuration file paths. CreateSubKey opens
 * or creates each key, so both keys exist after any call, and the caller must dispose the returned
 * key.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class RegistryHelper
    {
        public static RegistryKey CreateRootKey()
        {
            const string subKey = @"Software\NORDATOR\RevitPluginHandler";
            return Registry.CurrentUser.CreateSubKey(subKey) ?? throw new Exception(@"Registry key not found.");
        }

        public static RegistryKey CreateInstallationsKey()
        {
            RegistryKey rootKey = CreateRootKey();
            return rootKey.CreateSubKey(@"Installations") ?? throw new Exception(@"Registry key not found.");
        }

        /// <summary>
        /// Keeps only values whose name parses as a GUID and whose data is a string. Guid.TryParse
        /// accepts several formats, so two names spelling the same GUID differently make Add throw
        /// ArgumentException.
        /// </summary>
        public static IDictionary<Guid, string> GetInstallationRegistryValues()
        {
            using (RegistryKey installationsKey = CreateInstallationsKey())
            {
                var result = new Dictionary<Guid, string>();

                foreach (string valueName in installationsKey.GetValueNames())
                {
                    if (Guid.TryParse(valueName, out Guid guid))
                    {
                        if (installationsKey.GetValue(valueName) is string value)
                        {
                            result.Add(guid, value);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Deletes each value that has non-string data, a name that is not a GUID, or a path to a
        /// file that does not exist. GetValueNames returns an array, so deleting inside the loop
        /// does not disturb the iteration.
        /// </summary>
        public static void CleanInstallationRegistryValues()
        {
            using (RegistryKey installationsKey = CreateInstallationsKey())
            {
                foreach (string valueName in installationsKey.GetValueNames())
                {
                    string currentValue = installationsKey.GetValue(valueName) as string;

                    if (currentValue == null || Guid.TryParse(valueName, out _) == false || File.Exists(currentValue) == false)
                    {
                        installationsKey.DeleteValue(valueName);
                    }
                }
            }
        }
    }
}
