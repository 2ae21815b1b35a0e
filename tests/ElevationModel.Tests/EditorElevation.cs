/*
 * Builds a test fixture around one sample catalogue. It creates a temporary directory with the
 * catalogue, opens it, picks the "AL70 Window" suite with the first parameter group, and creates
 * an elevation construction with the given rows, columns and field size. The bridge's evaluator is
 * subscribed to the construction's transactions before the create command runs, so the command's
 * commit already reaches the bridge. Dispose undoes this in reverse: it unsubscribes, then closes
 * the group, then deletes the directory.
 */
using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Tests;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Tests
{
    /// <summary>
    /// A construction of the shipped catalogue's "AL70 Window" suite, joined to its elevation as the editor's main
    /// view model joins them: the bridge, its evaluator on the construction's transactions, and a status handler.
    /// </summary>
    public sealed class EditorElevation : IDisposable
    {
        /// <summary>
        /// Each fixture gets its own directory, which Dispose removes with all its contents.
        /// </summary>
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();
        private readonly DataAccessorContainerGroup _group;
        private readonly IDisposable _evaluatorUnsubscriber;

        public EditorElevation(int rows, int columns, int fieldHeight, int fieldWidth)
        {
            // The Single() call below needs the opened file to yield exactly one container, and
            // throws otherwise.
            _group = new DataAccessorContainerGroupFactory(false).CreateFromFilename(SampleCatalogue.Create(Path.Combine(_root, "Catalogue.sqlite3")));
            var container = _group.DataAccessorContainers.Values.Single();
            var dataAccessor = container.DataAccessor;
            // Single throws unless exactly one suite definition carries this name.
            Suite = dataAccessor.GetSuiteBy(dataAccessor.GetSuiteDefinitions().Single(definition => definition.Name == "AL70 Window"));
            var systemContainer = new SystemContainer(new DataAccessorContainerItem<Suite>(container, Suite),
                new DataAccessorContainerItem<ParameterGroup>(container, dataAccessor.GetGroups().First()));

            // Construction is set by its property initializer, which runs before the constructor
            // body, so it is already there for the bridge.
            Bridge = new ElevationBridge(Construction);
            // The subscription is kept so Dispose can end it. It must come before the create
            // command, or the bridge would miss the construction's first transaction.
            _evaluatorUnsubscriber = Construction.TransactionHandler.Subscribe(new ConstructionEvaluator(Bridge));
            StatusHandler = new StatusHandler(Bridge);

            // The editor's new-elevation model passes the height before the width.
            Assert(new CreateElevationConstructionCommand(Construction, systemContainer, rows, columns, fieldHeight, fieldWidth, false).Execute());
        }

        public Construction Construction { get; } = new Construction();

        public Suite Suite { get; }

        public ElevationBridge Bridge { get; }

        public StatusHandler StatusHandler { get; }

        /// <summary>
        /// The surfaces are sorted by their leftmost node, so index 0 is the left field. With two
        /// fields 1000 wide, the keys are 0 and 1000.
        /// </summary>
        public Surface[] Insertions => Construction.RootGrid.Elements.OfType<Surface>().OrderBy(surface => surface.GetNodes().Min(node => node.X)).ToArray();

        /// <summary>
        /// This static method hides Xunit.Assert inside the class, so the xUnit call has to be
        /// fully qualified.
        /// </summary>
        public static void Assert(ChangeInformationType result) => Xunit.Assert.Equal(ChangeInformationType.Changed, result);

        public void Dispose()
        {
            // Unsubscribing comes first, so no evaluation runs while the group is being closed.
            // The directory is deleted last, after the group has let go of the catalogue file.
            _evaluatorUnsubscriber.Dispose();
            _group.Dispose();
            Directory.Delete(_root, true);
        }
    }
}
