/*
 * Builds a single IFC4 file holding one project, site, building, storey and building element from
 * an IfcExportModel, then writes it to disk. Export drives the sequence: CreateAndInitModel sets
 * up the in-memory store, header and project, then the site, building and storey are each created
 * in their own transaction. IfcBuildingElementFactory adds the element, and one last transaction
 * links element to storey, building to site and site to project before saving. The building must
 * exist before the storey, because the storey aggregates itself under the first IfcBuilding it
 * finds in the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.ActorResource;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.RepresentationResource;
using Xbim.IO;

namespace Telmelia.BIM.ELLELIA.IFC
{
    public sealed class Ifc4Exporter : IIfcExporter
    {
        /// <summary>
        /// Written into the editor credentials as the editors' organisation name, so the file
        /// header does not use exportModel.EditorsOrganizationName for that field.
        /// </summary>
        private const string Organization = "EXAMPLECORP";
        /// <summary>
        /// Together with the next two constants, this is copied into the STEP header by
        /// CreateAndInitModel.
        /// </summary>
        private const string FileSchema = "IFC4";
        private const string FileDescription = "ViewDefinition [ReferenceView_V1.2]";
        private const string ImplementationLevel = "2;1";

        /// <summary>
        /// Both arguments are required: a null or empty fileName and a null exportModel each throw
        /// ArgumentNullException before any model is created.
        /// </summary>
        public void Export(string fileName, IfcExportModel exportModel)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (exportModel == null) throw new ArgumentNullException(nameof(exportModel));

            // The store is created before the try block, so the finally only disposes a model that
            // was actually returned.
            IfcStore model = CreateAndInitModel(exportModel, out IfcProject project);

            try
            {
                IfcSite ifcSite = CreateSite(exportModel, model);
                if (ifcSite == null) throw new ArgumentException("site");
                // Keep this call before CreateBuildingStorey: the storey's aggregation looks up
                // the first IfcBuilding in the model, and without one its RelatingObject would be
                // null.
                IfcBuilding ifcBuilding = CreateBuilding(exportModel, model);
                if (ifcBuilding == null) throw new ArgumentException("building");
                IfcBuildingStorey ifcBuildingStory = CreateBuildingStorey(exportModel, model);
                if (ifcBuildingStory == null) throw new ArgumentException("buildingStorey");

                // The factory opens and commits its own transaction inside Create, so it must not
                // be called from within another open transaction here.
                IfcBuildingElement ifcBuildingElement =
                    IfcBuildingElementFactory.Export(model, exportModel);

                // Containment and aggregation are added in one transaction, after every entity
                // exists, so nothing is linked until all parts are built.
                using (ITransaction transaction = model.BeginTransaction("Construct Model"))
                {
                    ifcBuildingStory.AddElement(ifcBuildingElement);
                    ifcSite.AddBuilding(ifcBuilding);
                    project.AddSite(ifcSite);
                    transaction.Commit();
                }

                // The committed in-memory model is written as a STEP-format IFC file to fileName.
                model.SaveAs(fileName, StorageType.Ifc);
            }
            finally
            {
                // Disposing in finally releases the in-memory store whether saving succeeds or an
                // exception is thrown.
                model?.Dispose();
            }
        }

        /// <summary>
        /// Creates a storey named after exportModel.Level, placed at the origin, and aggregates it
        /// under the building already in the model.
        /// </summary>
        private IfcBuildingStorey CreateBuildingStorey(IfcExportModel exportModel, IModel model)
        {
            using (ITransaction transaction = model.BeginTransaction("Creating BuildingStorey"))
            {
                var ifcBuildingStory = model.Instances.New<IfcBuildingStorey>();
                ifcBuildingStory.Name = exportModel.Level;
                ifcBuildingStory.CompositionType = IfcElementCompositionEnum.ELEMENT;

                var objectPlacement = model.Instances.New<IfcLocalPlacement>();
                ifcBuildingStory.ObjectPlacement = objectPlacement;

                var axisPlacement = model.Instances.New<IfcAxis2Placement3D>();
                objectPlacement.RelativePlacement = axisPlacement;
                axisPlacement.Location = model.Instances.New<IfcCartesianPoint>(point => point.SetXYZ(0, 0, 0));

                // The aggregation is built here and not in Export; it relies on the building
                // created earlier being the first IfcBuilding instance.
                var relAggregates = model.Instances.New<IfcRelAggregates>();
                relAggregates.RelatedObjects.Add(ifcBuildingStory);
                relAggregates.RelatingObject = model.Instances.OfType<IfcBuilding>().FirstOrDefault();

                transaction.Commit();
                return ifcBuildingStory;
            }
        }

        /// <summary>
        /// Creates the building with a placement at the origin. It is linked to the site later, in
        /// Export.
        /// </summary>
        private IfcBuilding CreateBuilding(IfcExportModel exportModel, IModel model)
        {
            using (ITransaction transaction = model.BeginTransaction("Creating Building"))
            {
                var ifcBuilding = model.Instances.New<IfcBuilding>();
                ifcBuilding.Name = exportModel.BuildingName;
                ifcBuilding.CompositionType = IfcElementCompositionEnum.PARTIAL;

                var objectPlacement = model.Instances.New<IfcLocalPlacement>();
                ifcBuilding.ObjectPlacement = objectPlacement;

                var axisPlacement = model.Instances.New<IfcAxis2Placement3D>();
                objectPlacement.RelativePlacement = axisPlacement;
                axisPlacement.Location = model.Instances.New<IfcCartesianPoint>(point => point.SetXYZ(0, 0, 0));

                transaction.Commit();
                return ifcBuilding;
            }
        }

        /// <summary>
        /// Creates the site with a placement at the origin. It is added to the project later, in
        /// Export.
        /// </summary>
        private IfcSite CreateSite(IfcExportModel exportModel, IModel model)
        {
            using (ITransaction transaction = model.BeginTransaction("Creating Site"))
            {
                var ifcSite = model.Instances.New<IfcSite>();
                ifcSite.Name = exportModel.SiteName;
                ifcSite.CompositionType = IfcElementCompositionEnum.ELEMENT;

                var objectPlacement = model.Instances.New<IfcLocalPlacement>();
                ifcSite.ObjectPlacement = objectPlacement;

                var axisPlacement = model.Instances.New<IfcAxis2Placement3D>();
                objectPlacement.RelativePlacement = axisPlacement;
                axisPlacement.Location = model.Instances.New<IfcCartesianPoint>(p => p.SetXYZ(0, 0, 0));

                transaction.Commit();

                return ifcSite;
            }
        }

        /// <summary>
        /// Creates the in-memory IFC4 store, fills in the file header, and creates and initialises
        /// the single project, which is handed back through the out parameter.
        /// </summary>
        private static IfcStore CreateAndInitModel(IfcExportModel exportModel, out IfcProject project)
        {
            // Developer name and application version come from the executing assembly's file
            // version info, so they follow the built DLL and not the export model.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            XbimEditorCredentials credentials = new XbimEditorCredentials
            {
                ApplicationDevelopersName = fvi.LegalCopyright,
                ApplicationIdentifier = $"{exportModel.EditorsOrganizationName} - {exportModel.ApplicationFullName}",
                ApplicationVersion = fvi.ProductVersion,
                ApplicationFullName = exportModel.ApplicationFullName,
                EditorsOrganisationName = Organization,
                EditorsFamilyName = exportModel.EditorsFamilyName,
                EditorsGivenName = exportModel.EditorsGivenName
            };
            IfcStore model = IfcStore.Create(credentials, XbimSchemaVersion.Ifc4, XbimStoreType.InMemoryModel);
            // The header file name is built from the local time at export.
            model.Header.FileName = new StepFileName(DateTime.Now);
            model.Header.FileSchema = new StepFileSchema(FileSchema);
            model.Header.FileDescription = new StepFileDescription { Description = new List<string> { FileDescription }, ImplementationLevel = ImplementationLevel };

            using (ITransaction transaction = model.BeginTransaction("Initialize Model"))
            {
                IfcOrganization organization = model.Instances.New<IfcOrganization>();
                organization.Name = string.Empty;
                project = model.Instances.New<IfcProject>();

                // Initialize sets up the project's units. The element geometry later relies on a
                // geometric representation context already being present in the model by then.
                project.Initialize(ProjectUnits.SIUnitsUK);
                project.Name = exportModel.ProjectName;

                // Attaches the new organization to the owning user of the project's owner history,
                // so that history must already be populated by this point.
                project.OwnerHistory.OwningUser.TheOrganization = organization;

                transaction.Commit();
            }

            return model;
        }
    }
}
