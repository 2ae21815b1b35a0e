/*
 * Maps installed plugins to their configuration files through values under a per-user registry
 * key, where each value name is a GUID and its data is the file path. Reading skips malformed
 * values, while cleaning deletes them along with entries whose file no longer exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class RegistryHelper
    {
        public static RegistryKey CreateRootKey()
        {
            // CreateSubKey opens an existing key or creates it, so a fresh profile gets an empty
            // key rather than an error.
            return Registry.CurrentUser.CreateSubKey("Software\\NORDATOR\\RevitPluginHandler") ?? throw new Exception("Registry key not found.");
        }

        public static RegistryKey CreateInstallationsKey()
        {
            return CreateRootKey().CreateSubKey("Installations") ?? throw new Exception("Registry key not found.");
        }

        public static IDictionary<Guid, string> GetInstallationRegistryValues()
        {
            using (RegistryKey installationsKey = CreateInstallationsKey())
            {
                Dictionary<Guid, string> installationValues = new Dictionary<Guid, string>();
                foreach (string valueName in installationsKey.GetValueNames())
                {
                    if (!Guid.TryParse(valueName, out Guid installationKey)) { continue; }
                    if (!(installationsKey.GetValue(valueName) is string filename)) { continue; }
                    // Two value names spelling the same GUID differently, for example with and
                    // without braces, make Add throw.
                    installationValues.Add(installationKey, filename);
                }
                return installationValues;
            }
        }

        public static void CleanInstallationRegistryValues()
        {
            using (RegistryKey installationsKey = CreateInstallationsKey())
            {
                foreach (string valueName in installationsKey.GetValueNames())
                {
                    string installationValue = installationsKey.GetValue(valueName) as string;
                    // GetValueNames returns an array, so deleting values inside the loop does not
                    // disturb the iteration.
                    if ((installationValue == null) || !Guid.TryParse(valueName, out _) || !File.Exists(installationValue)) { installationsKey.DeleteValue(valueName); }
                }
            }
        }
    }
}
