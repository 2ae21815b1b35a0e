using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Tests;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.GDX;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Gdx3DExport.Tests
{
    /// <summary>
    /// Elevations of the shipped sample catalogue, built through the construction commands and turned
    /// into a GDX scene as the editor's exports do (023 IfcExportSettingsViewModel, 018 SimpleAsBim).
    /// </summary>
    public abstract class CatalogueElevation : IDisposable
    {
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();

        protected CatalogueElevation()
        {
            string database = SampleCatalogue.Create(Path.Combine(_root, "Catalogue.sqlite3"));
            Group = new DataAccessorContainerGroupFactory(false).CreateFromFilename(database);
        }

        protected DataAccessorContainerGroup Group { get; }

        /// <summary>
        /// A one-field elevation of the named suite (height before width, as the editor passes them),
        /// its insertion of the given sash type.
        /// </summary>
        protected Construction CreateElevation(string suiteName, int height, int width, SashType sashType)
        {
            var container = Group.DataAccessorContainers.Values.Single();
            var definition = container.DataAccessor.GetSuiteDefinitions().Single(item => item.Name == suiteName);
            var suite = new DataAccessorContainerItem<Suite>(container, container.DataAccessor.GetSuiteBy(definition));
            var group = container.DataAccessor.GetGroups().Single(item => item.Id == definition.FilterGroups.First());
            var construction = new Construction();
            Assert.Equal(ChangeInformationType.Changed,
                new CreateElevationConstructionCommand(construction, new SystemContainer(suite, new DataAccessorContainerItem<ParameterGroup>(container, group)), 1, 1, height, width, false).Execute());
            var surface = construction.RootGrid.Elements.OfType<Surface>().Single();
            Assert.NotEqual(ChangeInformationType.Failed, new ChangeSashTypeConstructionCommand(construction, sashType, new[] { surface }).Execute());
            Assert.Equal(sashType, surface.GetPayload<InsertionGridPayload>()!.SashType);
            return construction;
        }

        /// <summary>
        /// The elevation's GDX scene as the IFC export builds it: symbols off, simplified polygons with
        /// fallback, in LogiKal's coordinate system.
        /// </summary>
        protected static FenestrationGdxResult CreateGdx(Construction construction, out ElevationBridge bridge)
        {
            bridge = new ElevationBridge(construction);
            bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            var coordinateSystem = ElevationCoordinateSystem.CreateLogiKalCoordinateSystem(construction);
            return new FenestrationGdxFactory(new FenestrationGdxConfiguration(SymbolView.HandleBasedEurope, false, true, true))
                .Create(coordinateSystem.Transformation, bridge.FenestrationElements);
        }

        protected string TemporaryFile(string name) => Path.Combine(_root, name);

        public void Dispose()
        {
            Group.Dispose();
            Directory.Delete(_root, true);
        }
    }
}
