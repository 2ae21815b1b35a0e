/*
 * Produces the list of third-party components with their license texts, reading each text from a
 * resource embedded in this assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Telmelia.BIM.Shared.Reflection.Extensions;

namespace Telmelia.BIM.Revit.Core.Licenses
{
    public static class LegalNoteFactory
    {
        /// <summary>
        /// Lazy iterator. Each resource is read only when enumeration reaches its note, and every
        /// new enumeration reads them again. Notes that share a license file each read it
        /// separately.
        /// </summary>
        public static IEnumerable<LegalNote> Create()
        {
            yield return new LegalNote("Clipper", GetResourceText("Boost_Software_License.txt"));
            yield return new LegalNote("CommonServiceLocator", GetResourceText("Microsoft_Public_License.txt"));
            yield return new LegalNote("LibTessDotNet", GetResourceText("SGI_License.txt"));
            yield return new LegalNote("Microsoft.IdentityModel", GetResourceText("MIT_License.txt"));
            yield return new LegalNote("Newtonsoft.Json", GetResourceText("MIT_License.txt"));
            yield return new LegalNote("SharpShell", GetResourceText("MIT_License.txt"));
            yield return new LegalNote("Svg", GetResourceText("Microsoft_Public_License.txt"));
            yield return new LegalNote("WixSharp", GetResourceText("MIT_License.txt"));
        }

        /// <summary>
        /// Finds the resource by matching its name while ignoring case, decodes the stream as UTF-8
        /// and disposes both the reader and the stream before returning the full text.
        /// </summary>
        private static string GetResourceText(string resourceSearch)
        {
            using (var resource = typeof(LegalNoteFactory).Assembly.GetResource(resourceSearch, StringComparison.OrdinalIgnoreCase))
            {
                using (var reader = new StreamReader(resource, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
