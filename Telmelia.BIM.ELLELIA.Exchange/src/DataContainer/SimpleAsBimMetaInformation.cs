/*
 * Describes the versions and the writing program of an ELLELIA exchange file, and converts that
 * description to and from XML. CreateFrom takes the format version from the file format
 * description, the file and product versions from the executing assembly's version resource, and
 * the export time from the local clock. Only the manufacturer and program details come from the
 * caller. ToXElement writes a MetaInformation element with Version, ExportTimestamp and a
 * SimpleAsBim group, and FromXElement reads that same layout back. Both paths end in the private
 * constructor, which rejects null for every reference value.
 */
using System;
using System.Xml.Linq;
using Telmelia.BIM.Shared.Xml;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using System.Reflection;
using System.Diagnostics;
using Telmelia.BIM.ELLELIA.Core.Customization;

namespace Telmelia.BIM.ELLELIA.Exchange.DataContainer
{
    public sealed class SimpleAsBimMetaInformation
    {
        /// <summary>
        /// Element names shared by writing and reading. Each value equals its constant's own name,
        /// so renaming a constant changes the XML layout and stops existing files from being read.
        /// </summary>
        private static class XmlExchangeKeys
        {
            public const string Name = nameof(Name);
            public const string SimpleAsBim = nameof(SimpleAsBim);
            public const string MetaInformation = nameof(MetaInformation);
            public const string Version = nameof(Version);
            public const string ExportTimestamp = nameof(ExportTimestamp);
            public const string FileVersion = nameof(FileVersion);
            public const string ProductVersion = nameof(ProductVersion);
            public const string Manufacturer = nameof(Manufacturer);
            public const string ProgramName = nameof(ProgramName);
            public const string HomepageUrl = nameof(HomepageUrl);
            public const string SupportUrl = nameof(SupportUrl);
        }

        /// <summary>
        /// This is the version of the exchange format, unlike FileVersion, which is the version of
        /// the assembly that wrote the file.
        /// </summary>
        public Version FormatVersion { get; }

        public Version FileVersion { get; }

        /// <summary>
        /// Kept as text because a product version string need not parse as a Version.
        /// </summary>
        public string ProductVersion { get; }

        /// <summary>
        /// Comes from the local clock in CreateFrom and is written in round-trip form, so the UTC
        /// offset is stored with it.
        /// </summary>
        public DateTime ExportTimestamp { get; }

        public string Manufacturer { get; }

        public string ManufacturerHomepageUrl { get; }

        public string ManufacturerSupportUrl { get; }

        public string ProductName { get; }

        /// <summary>
        /// Private, so instances come only from CreateFrom or FromXElement. The timestamp is the
        /// one value with no null check because DateTime is a value type.
        /// </summary>
        private SimpleAsBimMetaInformation(
            Version formatVersion,
            Version fileVersion,
            string productVersion,
            DateTime exportTimestamp,
            string manufacturer,
            string manufacturerHomepageUrl,
            string manufacturerSupportUrl,
            string productName)
        {
            FormatVersion = formatVersion ?? throw new ArgumentNullException(nameof(formatVersion));
            FileVersion = fileVersion ?? throw new ArgumentNullException(nameof(fileVersion));
            ProductVersion = productVersion ?? throw new ArgumentNullException(nameof(productVersion));
            ExportTimestamp = exportTimestamp;
            Manufacturer = manufacturer ?? throw new ArgumentNullException(nameof(manufacturer));
            ManufacturerHomepageUrl = manufacturerHomepageUrl ?? throw new ArgumentNullException(nameof(manufacturerHomepageUrl));
            ManufacturerSupportUrl = manufacturerSupportUrl ?? throw new ArgumentNullException(nameof(manufacturerSupportUrl));
            ProductName = productName ?? throw new ArgumentNullException(nameof(productName));
        }

        /// <summary>
        /// Copies the four manufacturer and program fields from the branding model. Everything else
        /// is filled as in the string overload.
        /// </summary>
        public static SimpleAsBimMetaInformation CreateFrom(BrandingModel brandingModel)
        {
            if (brandingModel is null)
            {
                throw new ArgumentNullException(nameof(brandingModel));
            }

            return CreateFrom(
                brandingModel.Manufacturer,
                brandingModel.ManufacturerHomepageUrl,
                brandingModel.ManufacturerSupportUrl,
                brandingModel.ProgramName);
        }

        /// <summary>
        /// Empty strings are accepted but null is not. These checks throw before any assembly
        /// lookup is made.
        /// </summary>
        public static SimpleAsBimMetaInformation CreateFrom(string manufacturer, string manufacturerHomepageUrl, string manufacturerSupportUrl, string programName)
        {
            if (manufacturer == null)
            {
                throw new ArgumentNullException(nameof(manufacturer));
            }

            if (manufacturerHomepageUrl == null)
            {
                throw new ArgumentNullException(nameof(manufacturerHomepageUrl));
            }

            if (manufacturerSupportUrl == null)
            {
                throw new ArgumentNullException(nameof(manufacturerSupportUrl));
            }

            if (programName == null)
            {
                throw new ArgumentNullException(nameof(programName));
            }

            var formatVersion = SimpleAsBimFileFormatDescription.CurrentFormatVersion;

            var fileVersionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            var fileVersion = Version.Parse(fileVersionString);

            // Read again from the same assembly. It is kept unparsed because product versions may
            // contain non-numeric text.
            var productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            // Local time, not UTC. The round-trip format used in ToXElement keeps its offset.
            var exportTimestamp = DateTime.Now;

            return new SimpleAsBimMetaInformation(
                formatVersion,
                fileVersion,
                productVersion,
                exportTimestamp,
                manufacturer,
                manufacturerHomepageUrl,
                manufacturerSupportUrl,
                programName);
        }

        /// <summary>
        /// Builds the element order that is written, which is Version, ExportTimestamp, then
        /// SimpleAsBim. It doesn't check that values are non-empty, because the constructor already
        /// guarantees they are non-null.
        /// </summary>
        public static XElement ToXElement(SimpleAsBimMetaInformation metaInformation)
        {
            if (metaInformation == null)
            {
                throw new ArgumentNullException(nameof(metaInformation));
            }

            var result = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.MetaInformation);

            var element = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.Version, metaInformation.FormatVersion.ToString());
            // The "o" format gives an ISO 8601 round-trip string, which FromXElement parses with
            // the invariant culture whatever the exporting machine's culture is.
            var timestampElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.ExportTimestamp, metaInformation.ExportTimestamp.ToString("o"));

            // Groups the values about the writing program: file and product version, a
            // Manufacturer element with Name, HomepageUrl and SupportUrl children, and
            // ProgramName.
            var simpleAsBimElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.SimpleAsBim);

            var fileVersionElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.FileVersion, metaInformation.FileVersion.ToString());
            simpleAsBimElement.Add(fileVersionElement);

            var productVersionElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.ProductVersion, metaInformation.ProductVersion);
            simpleAsBimElement.Add(productVersionElement);

            var manufacturerElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.Manufacturer);
            manufacturerElement.Add(new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.Name, metaInformation.Manufacturer));
            manufacturerElement.Add(new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.HomepageUrl, metaInformation.ManufacturerHomepageUrl));
            manufacturerElement.Add(new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.SupportUrl, metaInformation.ManufacturerSupportUrl));
            simpleAsBimElement.Add(manufacturerElement);

            var programNameElement = new XElement(SimpleAsBimMetaInformation.XmlExchangeKeys.ProgramName, metaInformation.ProductName);
            simpleAsBimElement.Add(programNameElement);

            // Children are added only after all of them are built, so the top-level order is fixed
            // by these three calls.
            result.Add(element);
            result.Add(timestampElement);
            result.Add(simpleAsBimElement);

            return result;
        }

        /// <summary>
        /// Expects the MetaInformation element itself, shaped like ToXElement's result, because
        /// Version is read as its direct child.
        /// </summary>
        public static SimpleAsBimMetaInformation FromXElement(XElement rootElement)
        {
            if (rootElement == null)
            {
                throw new ArgumentNullException(nameof(rootElement));
            }

            // The top-level and SimpleAsBim elements are all fetched before any value is parsed.
            // The three Manufacturer children are fetched last.
            var versionElement = rootElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.Version);
            var timestampElement = rootElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.ExportTimestamp);

            var elleliaElement = rootElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.SimpleAsBim);

            var fileVersionElement = elleliaElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.FileVersion);
            var productVersionElement = elleliaElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.ProductVersion);

            var manufacturerElement = elleliaElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.Manufacturer);
            var programNameElement = elleliaElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.ProgramName);


            // Version.Parse throws for text that isn't two to four numeric parts, such as 1 or
            // 1.2.x.
            var formatVersion = Version.Parse(versionElement.Value);
            var fileVersion = Version.Parse(fileVersionElement.Value);
            // Plain text values: an empty element gives an empty string, which the constructor
            // accepts.
            var productVersion = productVersionElement.Value;
            var programName = programNameElement.Value;

            // With its default styles, DateTime.Parse converts a timestamp carrying an offset to
            // local time, so the Kind of the result may differ from the exported value.
            var exportTimestapm = DateTime.Parse(timestampElement.Value, System.Globalization.CultureInfo.InvariantCulture);

            // Each manufacturer value sits one level deeper, under Manufacturer inside
            // SimpleAsBim.
            var manufacturer = manufacturerElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.Name).Value;
            var manufacturerHomepageUrl = manufacturerElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.HomepageUrl).Value;
            var manufacturerSupportUrl = manufacturerElement.GetElementOrThrow(SimpleAsBimMetaInformation.XmlExchangeKeys.SupportUrl).Value;

            return new SimpleAsBimMetaInformation(
                formatVersion,
                fileVersion,
                productVersion,
                exportTimestapm,
                manufacturer,
                manufacturerHomepageUrl,
                manufacturerSupportUrl,
                programName);
        }
    }
}
