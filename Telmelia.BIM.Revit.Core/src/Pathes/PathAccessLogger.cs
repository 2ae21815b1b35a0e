/*
 * Builds a text report about the access rules on the folder that holds a given path. It states
 * whether the folder's rules are protected from inheritance and lists each file-system rule's
 * rights. A fallback line ends it when no folder can be derived.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Telmelia.BIM.Revit.Core.Pathes
{
    public static class PathAccessLogger
    {
        public static string GetDirectoryAccessLog(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException(nameof(filename));

            var result = "File access information:\n";

            // Returns null for a root path such as C:\, which skips straight to the fallback text.
            var directoryName = Path.GetDirectoryName(filename);
            if (directoryName != null)
            {
                var accessControl = Directory.GetAccessControl(directoryName);
                if (accessControl != null)
                {
                    result += "Directory '" + directoryName + "' is " + (accessControl.AreAccessRulesProtected ? "protected." : "not protected.") + "\n";

                    // Includes both explicit and inherited rules, with identities resolved to
                    // account names.
                    var rules = accessControl.GetAccessRules(true, true, typeof(NTAccount)).OfType<FileSystemAccessRule>();
                    foreach (var rule in rules)
                    {
                        var rights = rule.FileSystemRights;
                        // Prints the flag names and the raw value, e.g. "FullControl (2032127)".
                        result += string.Format("FileSystemRights: {0} ({1})\n", rights, (int)rights);
                    }

                    return result;
                }
            }

            result += "No file access information.";
            return result;

        }
    }
}
