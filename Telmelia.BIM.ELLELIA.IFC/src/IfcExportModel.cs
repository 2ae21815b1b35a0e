/*
 * Bundles everything one export needs into a read-only object: the elevation, the loaded scene,
 * and the project, site, building, level, editor and application names. The constructor rejects
 * any null argument. Empty strings pass these checks, so callers that need non-empty names must
 * ensure that themselves.
 */
using Telmelia.BIM.ELLELIA.IFC.ObjLoader;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class IfcExportModel
    {
        public IfcExportModel(IfcElevation elevation, Scene scene, string projectName, string siteName, string buildingName, string level, string editorsFamilyName, string editorsGivenName, string editorsOrganizationName, string applicationFullName)
        {
            // The arguments are checked in declaration order, so the first null one decides which
            // parameter name the exception reports. The elevation and scene are stored as
            // references, and their own contents are not re-validated here.
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            Scene = scene ?? throw new ArgumentNullException(nameof(scene));
            ProjectName = projectName ?? throw new ArgumentNullException(nameof(projectName));
            SiteName = siteName ?? throw new ArgumentNullException(nameof(siteName));
            BuildingName = buildingName ?? throw new ArgumentNullException(nameof(buildingName));
            Level = level ?? throw new ArgumentNullException(nameof(level));
            EditorsFamilyName = editorsFamilyName ?? throw new ArgumentNullException(nameof(editorsFamilyName));
            EditorsGivenName = editorsGivenName ?? throw new ArgumentNullException(nameof(editorsGivenName));
            EditorsOrganizationName = editorsOrganizationName ?? throw new ArgumentNullException(nameof(editorsOrganizationName));
            ApplicationFullName = applicationFullName ?? throw new ArgumentNullException(nameof(applicationFullName));
        }

        public IfcElevation Elevation { get; }

        public Scene Scene { get; }

        public string ProjectName { get; }

        public string SiteName { get; }

        public string BuildingName { get; }

        public string Level { get; }

        public string EditorsFamilyName { get; }

        public string EditorsGivenName { get; }

        public string EditorsOrganizationName { get; }

        public string ApplicationFullName { get; }
    }
}
