using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Tests;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Tests
{
    /// <summary>
    /// The shipped sample catalogue, made into a database in a folder of its own and loaded the way
    /// the editor loads its databases; the suite "AL70 Window" is chosen with its group, as the
    /// system selection of the editor does.
    /// </summary>
    public abstract class CatalogueConstruction : IDisposable
    {
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();

        protected CatalogueConstruction()
        {
            SampleCatalogue.Create(Path.Combine(_root, "Databases", "Sample.sqlite3"));
            Group = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(Path.Combine(_root, "Databases"));

            var container = Group.DataAccessorContainers.Values.Single();
            var definition = container.DataAccessor.GetSuiteDefinitions().Single(item => item.Name == "AL70 Window");
            var suite = new DataAccessorContainerItem<Suite>(container, container.DataAccessor.GetSuiteBy(definition));
            var group = container.DataAccessor.GetGroups().Single(item => item.Id == definition.FilterGroups.First());
            SystemContainer = new SystemContainer(suite, new DataAccessorContainerItem<ParameterGroup>(container, group));
        }

        protected DataAccessorContainerGroup Group { get; }

        protected SystemContainer SystemContainer { get; }

        /// <summary>
        /// A new elevation as the editor creates it: each row is rowSize high, each column columnSize
        /// wide.
        /// </summary>
        protected Construction CreateConstruction(int rows, int columns, int rowSize, int columnSize)
        {
            var construction = new Construction();
            var command = new CreateElevationConstructionCommand(construction, SystemContainer, rows, columns, rowSize, columnSize, false);
            Assert.Equal(ChangeInformationType.Changed, command.Execute());
            return construction;
        }

        protected static Surface[] SurfacesLeftToRight(Construction construction) =>
            construction.RootGrid.Elements.OfType<Surface>().OrderBy(surface => surface.GetNodes().Min(node => node.X)).ToArray();

        protected static SashType SashTypeOf(Surface surface) => surface.GetPayload<InsertionGridPayload>()!.SashType;

        public void Dispose()
        {
            Group.Dispose();
            Directory.Delete(_root, true);
        }
    }
}
