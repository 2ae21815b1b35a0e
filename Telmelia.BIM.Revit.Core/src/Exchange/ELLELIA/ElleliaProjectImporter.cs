/*
 * Imports a package folder as one elevation model. It reads MetaInformation.xml when it exists and
 * otherwise falls back to the deprecated metadata. It then requires SimpleAsBim.xml and parses it
 * with ElleliaProjectRegistryImporter using that metadata. The single result is returned in a
 * one-element array, wrapped together with the folder path in a TempDirectoryScope.
 */
using System.Collections.Generic;
using System.IO;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Utilities;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA
{
    // ReSharper disable once UnusedMember.Global
    public sealed class ElleliaProjectImporter : ProjectImporter
    {
        protected override TempDirectoryScope<IReadOnlyList<ElevationModel>> ReadFromFolder(string folderLocation)
        {
            var projectRegistryXmlLocation = Path.Combine(folderLocation, "MetaInformation.xml");

            // The metadata must be resolved before the registry importer is built, because that
            // importer's constructor rejects null metadata.
            var metadata = File.Exists(projectRegistryXmlLocation) 
                ? new ElleliaMetadataImporter().Import(projectRegistryXmlLocation) 
                : MetadataFactory.CreateElleLiaDeprecated();

            var simpleAsBimXmlLocation = Path.Combine(folderLocation, "SimpleAsBim.xml");
            if (!File.Exists(simpleAsBimXmlLocation))
            {
                throw new FileNotFoundException(nameof(simpleAsBimXmlLocation), simpleAsBimXmlLocation);
            }

            var simpleAsBimImporter = new ElleliaProjectRegistryImporter(metadata);
            var project = simpleAsBimImporter.Import(simpleAsBimXmlLocation);

            var projects = new[] { project };
            return new TempDirectoryScope<IReadOnlyList<ElevationModel>>(folderLocation, projects);
        }
    }
}
