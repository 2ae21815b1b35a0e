using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Tests;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.WPF;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Editor.Tests
{
    /// <summary>
    /// What the launcher (012) hands the editor: the shipped sample catalogue loaded as a database group from
    /// a Databases folder, default customization and user settings, and the empty login it starts with.
    /// </summary>
    public abstract class EditorSession : IDisposable
    {
        protected EditorSession()
        {
            Root = SampleCatalogue.CreateTemporaryDirectory();
            SampleCatalogue.Create(Path.Combine(Root, "Databases", "Sample.sqlite3"));
            Group = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(Path.Combine(Root, "Databases"));
            var settings = new UserSettings();
            // The launcher's defaults for the unset perspective and opening symbol view.
            settings.GeneralSettings.PerspectiveView = (int)default(SectionPerspective);
            settings.GeneralSettings.OpeningSymbolView = (int)SymbolViewLocations.GetSymbolViewByRegion();
            Startup = new StartupInformations(LaunchMode.StandAlone, Group, LoginData.CreateEmpty(false), Root,
                new CustomizationModel(), Path.Combine(Root, "Settings"), settings);
        }

        protected string Root { get; }

        protected DataAccessorContainerGroup Group { get; }

        protected StartupInformations Startup { get; }

        /// <summary>
        /// The suite as the system selection offers it (a suite of the group its filter names, not locked) and
        /// the system container the selection hands on.
        /// </summary>
        protected SystemContainer SelectSuite(string suiteName)
        {
            var container = Group.DataAccessorContainers.Values.Single();
            var definition = container.DataAccessor.GetSuiteDefinitions().Single(item => item.Name == suiteName);
            var group = container.DataAccessor.GetGroups().Single(item => item.Id == definition.FilterGroups.First());
            var selected = new SuiteDefinitionSelectionModel(new DataAccessorContainerItem<SuiteDefinition>(container, definition),
                new DataAccessorContainerItem<ParameterGroup>(container, group), false);
            return selected.CreateSystemContainer();
        }

        /// <summary>
        /// A new elevation of the suite as ProgramInstanceFactory opens it for a chosen suite: one row, one
        /// column (or the columns the new-position page asks for), the launcher's ElementWidth by ElementHeight.
        /// </summary>
        protected Construction CreateElevation(string suiteName, int width, int height, int columns = 1)
        {
            var model = new MainWindowSizeModel(Startup, string.Empty, SelectSuite(suiteName), 1, columns, width, height);
            Assert.True(model.TryCreateConstruction(out var construction));
            return construction;
        }

        /// <summary>
        /// The cross-section lines the editor's renderer (a WPF control) places on a new elevation: through the
        /// first filling, by its line manipulator.
        /// </summary>
        protected CrossSectionLineContainer CrossSectionLines(Construction construction)
        {
            var container = new CrossSectionLineContainer();
            var perspective = (SectionPerspective)Startup.UserSettings.GeneralSettings.PerspectiveView;
            var filling = new RenderElementExporter(construction, container)
                .GetRenderElements(perspective, (SymbolView)Startup.UserSettings.GeneralSettings.OpeningSymbolView)
                .RenderElements.OfType<FillingRenderElement>().First();
            container.Items.AddRange(new CrossSectionLineManipulator(construction.Size.CalculateAbsolutes()).CreateCrossSectionLines(filling, perspective));
            return container;
        }

        public void Dispose()
        {
            Group.Dispose();
            Directory.Delete(Root, true);
        }
    }
}
