/*
 * Reads a metadata XML document into a Metadata value. The root must be MetaInformation, and the
 * document version, export timestamp, file version and product version elements are required; a
 * missing one makes the XmlUtils helpers throw. The product name comes from an optional branding
 * section or a fixed default, and all values are handed to MetadataFactory.CreateL2B.
 */
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Shared.Xml;
using System;
using System.Globalization;
using System.Xml;

namespace Telmelia.BIM.Revit.Core.Exchange.L2B
{
    /// <inheritdoc />
    public sealed class L2BMetadataImporter : XmlImporter<Metadata>
    {
        /// <inheritdoc />
        protected override Metadata Import(XmlElement rootElement, string workingDirectory)
        {
            XmlUtils.HasNameOrThrow(rootElement, "MetaInformation");

            // Extract document version.
            Version documentVersion = Version.Parse(
                XmlUtils.GetElementOrThrow(rootElement, "DocumentVersion").InnerText);

            // Parsing with the invariant culture reads the timestamp the same way on any machine
            // locale; Version.Parse and DateTime.Parse throw on malformed text.
            DateTime exportTimestamp = DateTime.Parse(
                XmlUtils.GetElementOrThrow(rootElement, "ExportTimestamp").InnerText,
                    CultureInfo.InvariantCulture);

            var logiKalRoot = XmlUtils.GetElementOrThrow(rootElement, "LogiKal");
            string fileVersion = XmlUtils.GetElementOrThrow(logiKalRoot, "FileVersion").InnerText;
            string productVersion = XmlUtils.GetElementOrThrow(logiKalRoot, "ProductVersion").InnerText;

            string productName;
            var productBranding = logiKalRoot["ProductBranding"];
            if (productBranding != null)
            {
                productName = XmlUtils.GetElementOrThrow(productBranding, "ProductName").InnerText;
                _ = XmlUtils.GetElementOrThrow(productBranding, "DisplayName").InnerText;
            }
            else
            {
                // Default.
                productName = "LogiKal";
            }

            return MetadataFactory.CreateL2B(
                documentVersion,
                fileVersion,
                productVersion,
                exportTimestamp,
                productName);
        }
    }
}
