/*
 * Provides the shared fixtures for the family generation tests. RevitScene makes a metric project
 * with its one level and a basic wall, holds mutable settings, and builds generators over that
 * project. CreateLogiKalElevation builds 1230 x 1480 elevations that carry a given GUID.
 * TestWorkProvider implements IElevationWorkProvider from fixed requirements, an optional list of
 * deprecated symbols and a placement function. The generator calls that function with each symbol
 * it creates, and the function returns one of the three PlacementAction subclasses: placement into
 * the wall, a type change of existing instances, or placement by the user through a prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.FamilyGeneration.Tests
{
    /// <summary>A stand-in Revit project with one wall, and the pieces a job hands the generator.</summary>
    internal sealed class RevitScene
    {
        /// <summary>
        /// The tests compare window.ElementCreatorPlugin with this key, so the generator must be
        /// built with this same value.
        /// </summary>
        public static readonly Guid ConfigurationKey = new Guid("0f4e0b8e-1d2c-4f6a-9a51-7a2f3e6b9c10");

        public RevitScene()
        {
            // A new metric project document is created for each scene, so tests share no elements.
            Document = new Application().NewProjectDocument(UnitSystem.Metric);
            UiDocument = new UIDocument(Document);
            // Single expects exactly one level in the new project and throws if there is none or
            // there are several.
            Level = new FilteredElementCollector(Document).OfClass(typeof(Level)).Cast<Level>().Single();
            using (var transaction = new Transaction(Document, "wall"))
            {
                transaction.Start();
                // The first basic wall type is used; curtain and stacked wall types are skipped.
                var wallType = Document.CollectElements<WallType>().First(type => type.Kind == WallKind.Basic);
                // Revit lengths are in feet, so the wall runs 20 ft along X from the origin and is
                // 10 ft high.
                Wall = Wall.Create(Document, Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), wallType.Id, Level.Id, 10, 0, false, false);
                transaction.Commit();
            }
        }

        public Document Document { get; }
        public UIDocument UiDocument { get; }
        public Level Level { get; }
        public Wall Wall { get; }
        public EnvironmentSettings Settings { get; } = new EnvironmentSettings();

        /// <summary>
        /// Each call builds a new generator over the same document, key and Settings object.
        /// Settings changed on the scene therefore reach every generator created afterwards.
        /// </summary>
        public ElevationFamilyGenerator CreateGenerator() =>
            new ElevationFamilyGenerator(Document, IntPtr.Zero, ConfigurationKey, Settings, new EnvironmentInformation(null, "Telmelia", "", "", ""));

        public static ElevationModel CreateLogiKalElevation(Guid elevationGuid, string name)
        {
            // A one-off project record that every elevation from this method is attached to.
            var metadata = new Metadata(new Version(1, 0), new Version(1, 0), FileFormat.L2B, "1", "1", DateTime.Now, "LogiKal");
            var project = new Project(metadata, "Project", Guid.NewGuid(), "", "", "", Addresses.Empty);
            // The width and height are in millimetres and are read back in the tests as 1230 and
            // 1480. The ElementOrigin carries elevationGuid, which is how the tests match the
            // window to its elevation.
            return new ElevationModel(project, RevitLink.Empty, ElevationShape.Rectangular, ElevationWorkPlane.TwoDimensional, ElementClassification.Window)
            {
                Name = name,
                Width = 1230,
                Height = 1480,
                ElementOrigin = new LogiKalElementOrigin(elevationGuid, Guid.NewGuid(), Guid.Empty, Guid.NewGuid(), Guid.Empty, project.ProjectGuid, Guid.Empty),
            };
        }
    }

    /// <summary>A job's plan for one elevation, as the plug-in's work providers give it.</summary>
    internal sealed class TestWorkProvider : IElevationWorkProvider
    {
        private readonly IReadOnlyList<ElevationWorkRequirement> _requirements;
        private readonly Func<FamilySymbol, WorkUnitMessenger, IEnumerable<PlacementAction>> _placements;

        /// <summary>
        /// Requirements, placements and the deprecated symbols are fixed here and later handed out
        /// unchanged.
        /// </summary>
        public TestWorkProvider(ElevationModel elevation, IReadOnlyList<ElevationWorkRequirement> requirements,
            Func<FamilySymbol, WorkUnitMessenger, IEnumerable<PlacementAction>> placements, IEnumerable<FamilySymbol> deprecated = null)
        {
            Elevation = elevation;
            ElevationWorkSettings = new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane);
            _requirements = requirements;
            _placements = placements;
            // When no deprecated symbols are given, Deprecated is an empty list rather than null.
            Deprecated = deprecated?.ToList() ?? new List<FamilySymbol>();
        }

        public ElevationModel Elevation { get; }
        public ElevationWorkSettings ElevationWorkSettings { get; }
        public IReadOnlyList<FamilySymbol> Deprecated { get; }

        /// <summary>
        /// Reads the deprecated symbols as fenestration elements through the same collector the
        /// tests use on the project.
        /// </summary>
        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements() =>
            FenestrationElementCollector.Collect(Deprecated);

        public IEnumerable<ElevationWorkRequirement> GetRequirements() => _requirements;

        /// <summary>
        /// Each call runs the test's function with the symbol the generator has just made.
        /// </summary>
        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, WorkUnitMessenger workUnitMessenger) =>
            _placements(familySymbol, workUnitMessenger);
    }

    /// <summary>Places one instance in a wall without the user (like a replacement).</summary>
    internal sealed class WallPlacementAction : PlacementAction
    {
        private readonly Wall _wall;
        private readonly XYZ _point;

        public WallPlacementAction(FamilySymbol familySymbol, Wall wall, XYZ point, bool pinElements)
            : base(wall.Document, familySymbol, pinElements, true)
        {
            _wall = wall;
            _point = point;
        }

        public override void Execute()
        {
            // Places one instance at the given point, hosted by the wall, on the wall's level, as
            // a non-structural element.
            Document.Create.NewFamilyInstance(_point, FamilySymbol, _wall, (Level)Document.GetElement(_wall.LevelId),
                Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            // The first generator test expects the placed window to be pinned when pinElements is
            // true.
            PinFamilySymbolInstances();
        }
    }

    /// <summary>Switches existing instances to the new symbol (like matching an old type).</summary>
    internal sealed class ChangeTypePlacementAction : PlacementAction
    {
        private readonly IReadOnlyList<FamilyInstance> _instances;

        public ChangeTypePlacementAction(FamilySymbol familySymbol, IReadOnlyList<FamilyInstance> instances)
            : base(familySymbol.Document, familySymbol, false, true)
        {
            _instances = instances;
        }

        public override void Execute()
        {
            // Changes no geometry and adds no instance; each given instance switches to the new
            // symbol.
            foreach (var instance in _instances)
                instance.ChangeTypeId(FamilySymbol.Id);
        }
    }

    /// <summary>Lets the user place the symbol, reporting what was placed (like the plug-in's manual placement).</summary>
    internal sealed class UserPlacementAction : PlacementAction
    {
        private readonly UIDocument _uiDocument;
        private readonly FamilySymbol _familySymbol;

        public UserPlacementAction(UIDocument uiDocument, FamilySymbol familySymbol, WorkUnitMessenger messenger)
            : base(uiDocument.Document, false, false, true, false, messenger)
        {
            _uiDocument = uiDocument;
            _familySymbol = familySymbol;
        }

        protected override IReadOnlyList<PlacementUpdate> PlaceElements(WorkUnitMessenger workUnitMessenger)
        {
            // The scope records a reference before the prompt, so that GetAdded can return only
            // what the prompt creates.
            var scope = new Scopes.FamilySymbolChangeScope(Document);
            scope.SetReference();
            try
            {
                // The prompt places instances until the user stops. Revit ends it with
                // OperationCanceledException, which is swallowed here so that the placements
                // already made are still reported.
                _uiDocument.PromptForFamilyInstancePlacement(_familySymbol);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }

            // Each added element is reported with its type, as an added placement.
            return scope.GetAdded().Select(element => PlacementUpdate.CreateAdded(new PlacementElement(element.GetElementType(), element))).ToList();
        }
    }
}
