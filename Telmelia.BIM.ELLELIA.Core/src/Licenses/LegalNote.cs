/*
 * Collects the license notices for third-party libraries, pairing each library name with a license
 * text embedded in this assembly. LegalNote only holds a required name and text.
 * LegalNoteFactory.Create yields one note per library in a fixed order and calls GetResourceText
 * for each to read the text from the assembly's embedded resources. Create is a lazy iterator, so
 * a resource is opened only when the caller reaches that note, and enumerating a second time reads
 * every resource again.
 */
using System;
using System.IO;
using System.Text;
using Telmelia.BIM.Shared.Reflection.Extensions;

namespace Telmelia.BIM.ELLELIA.Core.Licenses
{
    public sealed class LegalNote
    {
        /// <summary>
        /// Both values are required; a null name or note throws ArgumentNullException.
        /// </summary>
        public LegalNote(string name, string note)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Note = note ?? throw new ArgumentNullException(nameof(note));
        }

        public string Name { get; }
        public string Note { get; }
    }

    public static class LegalNoteFactory
    {
        /// <summary>
        /// Each constant names the resource holding one library's license; libraries under the same
        /// license share a file name, so that text is read once per library that uses it.
        /// </summary>
        private const string ClipperLicenseText = "Boost_Software_License.txt";
        private const string CommonServiceLocatorLicenseText = "Microsoft_Public_License.txt";
        private const string LibTessDotNetLicenseText = "SGI_License.txt";
        private const string NetDxfDotFrameworkLicenseText = "MIT_License.txt";
        private const string NewtonsoftJsonLicenseText = "MIT_License.txt";
        private const string SharpShellLicenseText = "MIT_License.txt";
        private const string SkiaSharpLicenseText = "MIT_License.txt";
        private const string SkiaSharpExtendedLicenseText = "MIT_License.txt";
        private const string SvgLicenseText = "Microsoft_Public_License.txt";
        private const string WixSharpLicenseText = "MIT_License.txt";
        private const string XbimLicenseText = "CDDL_License.txt";

        public static System.Collections.Generic.IEnumerable<LegalNote> Create()
        {
            yield return new LegalNote("Clipper", GetResourceText(ClipperLicenseText));
            yield return new LegalNote("CommonServiceLocator", GetResourceText(CommonServiceLocatorLicenseText));
            yield return new LegalNote("LibTessDotNet", GetResourceText(LibTessDotNetLicenseText));
            yield return new LegalNote("netDXF", GetResourceText(NetDxfDotFrameworkLicenseText));
            yield return new LegalNote("Newtonsoft.Json", GetResourceText(NewtonsoftJsonLicenseText));
            yield return new LegalNote("SharpShell", GetResourceText(SharpShellLicenseText));
            yield return new LegalNote("SkiaSharp", GetResourceText(SkiaSharpLicenseText));
            yield return new LegalNote("SkiaSharp.Extended", GetResourceText(SkiaSharpExtendedLicenseText));
            yield return new LegalNote("Svg", GetResourceText(SvgLicenseText));
            yield return new LegalNote("WixSharp", GetResourceText(WixSharpLicenseText));
            yield return new LegalNote("XBIM", GetResourceText(XbimLicenseText));
        }

        /// <summary>
        /// Finds the resource by a case-insensitive name match through the shared GetResource
        /// extension, decodes it as UTF-8 and returns the whole text; the stream and the reader are
        /// both disposed before the method returns.
        /// </summary>
        private static string GetResourceText(string resourceSearch)
        {
            using (var stream = typeof(LegalNoteFactory).Assembly.GetResource(resourceSearch, StringComparison.OrdinalIgnoreCase))
            {
                using (var streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
    }
}
