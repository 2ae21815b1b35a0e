/*
 * Loads an extracted export folder. Metadata.xml is optional, and deprecated metadata is used when
 * it is absent, while the main export XML is required and its absence throws
 * FileNotFoundException. The metadata is passed to the registry importer, whose elevation models
 * are put into a list and returned together with the folder in a TempDirectoryScope.
 */
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.Exchange.L2B
{
    /// <inheritdoc />
    public sealed class L2BProjectImporter : ProjectImporter
    {
        /// <inheritdoc />
        protected override TempDirectoryScope<IReadOnlyList<ElevationModel>> ReadFromFolder(string folderLocation)
        {
            string metadataXmlLocation = Path.Combine(
                folderLocation,
                "Metadata.xml");
            // Metadata is resolved before the export is read so that every project built from it
            // carries that metadata.
            Metadata metadata = File.Exists(metadataXmlLocation) ?
                new L2BMetadataImporter().Import(metadataXmlLocation) :
                MetadataFactory.CreateL2BDeprecated();

            string exportXmlLocation = Path.Combine(
                folderLocation,
                "LogiKalExport.xml");
            if (!File.Exists(exportXmlLocation))
            {
                throw new FileNotFoundException(
                    nameof(exportXmlLocation),
                    exportXmlLocation);
            }

            var projectRegistryImporter = new L2BProjectRegistryImporter(metadata);
            var elevationModels = projectRegistryImporter.Import(exportXmlLocation).ToList();

            return new TempDirectoryScope<IReadOnlyList<ElevationModel>>(
                folderLocation,
                elevationModels);
        }
    }
}
