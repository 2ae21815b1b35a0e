/*
 * Runs the elevation family generator against a new RevitScene in each test. A TestWorkProvider
 * supplies the elevation, its template requirements and a function that turns each generated
 * symbol into placement actions. The outcome is read back from the project through
 * FenestrationElementCollector, parameter controllers and the drafting view controller, not
 * through the generator's own objects. The cases are a first generation, a regeneration that
 * replaces a deprecated symbol, placement by the user, a window the generator did not make, and a
 * job with nothing to generate.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Xunit;

namespace Telmelia.BIM.Revit.FamilyGeneration.Tests
{
    public sealed class ElevationFamilyGeneratorTests
    {
        [Fact]
        public void Generate_CreatesFamilyTypeAndDraftingViewAndPlacesIt_ReadBackAsLogiKalWindow()
        {
            var scene = new RevitScene();
            var elevationGuid = Guid.NewGuid();
            var elevation = RevitScene.CreateLogiKalElevation(elevationGuid, "Pos. 1");
            // The two requirements differ by only 0.001 in their last value. The single family
            // asserted below shows that they end up as one family and one type.
            var provider = new TestWorkProvider(elevation,
                new[]
                {
                    new ElevationWorkRequirement(ElementClassification.Window, TemplateType.WindowWall, 900),
                    new ElevationWorkRequirement(ElementClassification.Window, TemplateType.WindowWall, 900.001),
                },
                (symbol, messenger) => new[] { new WallPlacementAction(symbol, scene.Wall, new XYZ(5, 0, 3), true) });

            // Generate takes all providers at once and returns a single ResponseResult for the
            // whole run.
            var result = scene.CreateGenerator().Generate(new IElevationWorkProvider[] { provider });

            Assert.Equal(ResponseResult.Succeeded, result);
            // Once Generate returns, the document is no longer modifiable, so the generator has
            // left no transaction open.
            Assert.False(scene.Document.IsModifiable);
            var family = scene.Document.CollectElements<Family>().Single();
            Assert.Equal("Pos. 1", family.Name);
            Assert.Equal(FamilyHostingBehavior.Wall, family.GetHostingBehavior());

            var window = FenestrationElementCollector.Collect(scene.Document).Single();
            Assert.Equal(ElementClassification.Window, window.Classification);
            Assert.Equal(elevationGuid, Assert.IsType<LogiKalElementOrigin>(window.ElementOrigin).Guid);
            Assert.Equal(RevitScene.ConfigurationKey, window.ElementCreatorPlugin);
            // The width and height come from the elevation built by CreateLogiKalElevation (1230 x
            // 1480 mm), and the type is named after them as "width x height".
            Assert.Equal(1230, window.ElementWidth, 6);
            Assert.Equal(1480, window.ElementHeight, 6);
            Assert.Equal("1230 x 1480", window.FamilySymbolId.Name);
            // The instance is pinned because its WallPlacementAction was created with pinElements
            // set to true.
            Assert.True(window.Source.Pinned);
            Assert.True(new DraftingViewController(scene.Document).TryGetDraftingView(window.DraftingViewIdentifier, out var draftingView));
            Assert.Equal("Pos. 1", draftingView.Name);

            Assert.True(new ElementParameterController(window.Source).TryGetParameter(UnlinkedParameterDefinitionType.FamilySillHeight, out var sillHeight));
            // Revit keeps lengths in feet, so the value is multiplied by 304.8 mm per foot: 2.9528
            // ft gives 900 mm.
            Assert.Equal(900, sillHeight.Double * 304.8, 3);
        }

        [Fact]
        public void Generate_AgainWithReplacement_RemovesSupersededFamilyAndKeepsTheUsersTypeMark()
        {
            var scene = new RevitScene();
            // Parameter transfer is switched on. The type mark the user sets on the old symbol is
            // expected to reach the new symbol below.
            scene.Settings.TransferParameters = true;
            var elevationGuid = Guid.NewGuid();
            var requirement = new[] { new ElevationWorkRequirement(ElementClassification.Window, TemplateType.WindowWall, 900) };
            var first = new TestWorkProvider(RevitScene.CreateLogiKalElevation(elevationGuid, "Pos. 1"), requirement,
                (symbol, messenger) => new[] { new WallPlacementAction(symbol, scene.Wall, new XYZ(5, 0, 3), false) });
            scene.CreateGenerator().Generate(new IElevationWorkProvider[] { first });

            var oldInstance = scene.Document.CollectElements<FamilyInstance>().Single();
            using (var transaction = new Transaction(scene.Document, "type mark"))
            {
                transaction.Start();
                // The type mark is set inside its own transaction because the document accepts no
                // changes outside one.
                oldInstance.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).Set("W1");
                transaction.Commit();
            }

            // This provider lists the old symbol as deprecated. Its placement action switches the
            // existing instance to the new symbol instead of adding an instance.
            var second = new TestWorkProvider(RevitScene.CreateLogiKalElevation(elevationGuid, "Pos. 1"), requirement,
                (symbol, messenger) => new[] { new ChangeTypePlacementAction(symbol, new[] { oldInstance }) },
                new[] { oldInstance.Symbol });
            var result = scene.CreateGenerator().Generate(new IElevationWorkProvider[] { second });

            Assert.Equal(ResponseResult.Succeeded, result);
            // Only one family is left, so the family of the superseded symbol has been removed.
            var family = scene.Document.CollectElements<Family>().Single();
            Assert.Equal("Pos. 1 (2)", family.Name);
            // The old instance now belongs to the new family because ChangeTypeId moved it to the
            // new symbol.
            Assert.Same(family, oldInstance.Symbol.Family);
            Assert.Equal("W1", oldInstance.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK).AsString());
        }

        [Fact]
        public void Generate_UserPlacementInFloorPlan_GivesPlacedInstancesTheSillHeightOfTheirType()
        {
            var scene = new RevitScene();
            // Two placements are queued in the wall, at X = 4 ft and X = 12 ft; the prompt in
            // UserPlacementAction consumes them.
            scene.UiDocument.EnqueueInstancePlacement(scene.Wall, new XYZ(4, 0, 0), new XYZ(12, 0, 0));
            var provider = new TestWorkProvider(RevitScene.CreateLogiKalElevation(Guid.NewGuid(), "Pos. 2"),
                new[] { new ElevationWorkRequirement(ElementClassification.Window, TemplateType.WindowWall, 762) },
                (symbol, messenger) => new[] { new UserPlacementAction(scene.UiDocument, symbol, messenger) });

            var result = scene.CreateGenerator().Generate(new IElevationWorkProvider[] { provider });

            Assert.Equal(ResponseResult.Succeeded, result);
            var instances = scene.Document.CollectElements<FamilyInstance>().ToList();
            Assert.Equal(2, instances.Count);
            // The type's sill height of 762 mm is 762 / 304.8 = 2.5 ft, and every instance the
            // user placed is expected to carry it.
            Assert.All(instances, instance => Assert.Equal(2.5, instance.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM).AsDouble(), 6));
        }

        [Fact]
        public void Collect_WindowTheGeneratorDidNotMake_HasItsTypesWidthAndHeight()
        {
            var scene = new RevitScene();
            // This family comes from a standard metric window template and is never run through
            // the generator.
            var familyDocument = scene.Document.Application.NewFamilyDocument("Metric Window.rft");
            using (var transaction = new Transaction(familyDocument, "type"))
            {
                transaction.Start();
                var manager = familyDocument.FamilyManager;
                manager.NewType("1050 x 2100");
                // The family manager takes feet: 1050 / 304.8 ≈ 3.445 ft for the width and 2100 /
                // 304.8 ≈ 6.890 ft for the height.
                manager.Set(manager.get_Parameter("Width"), 1050 / 304.8);
                manager.Set(manager.get_Parameter("Height"), 2100 / 304.8);
                transaction.Commit();
            }

            // The family is loaded with its one type, and that type is fetched as the symbol to
            // place.
            var symbol = scene.Document.GetElement(familyDocument.LoadFamily(scene.Document, null).GetFamilySymbolIds().Single()) as FamilySymbol;
            using (var transaction = new Transaction(scene.Document, "place"))
            {
                transaction.Start();
                // A symbol has to be activated before an instance of it can be placed.
                symbol.Activate();
                scene.Document.Create.NewFamilyInstance(new XYZ(5, 0, 0), symbol, scene.Wall, scene.Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                transaction.Commit();
            }

            var window = FenestrationElementCollector.Collect(scene.Document).Single();
            // With no generator data on the window, the collector reads the type's Width and
            // Height parameters and reports them in millimetres.
            Assert.Equal(1050, window.ElementWidth, 6);
            Assert.Equal(2100, window.ElementHeight, 6);
        }

        [Fact]
        public void Generate_NothingGeneratable_FailsLeavesNothingAndTellsTheUser()
        {
            var scene = new RevitScene();
            // The dialog log is cleared so that only this run's messages are searched below.
            TaskDialog.ClearShownDialogs();
            var elementsBefore = new FilteredElementCollector(scene.Document).GetElementCount();
            // With an empty list of requirements, the generator has nothing to generate for this
            // elevation.
            var provider = new TestWorkProvider(RevitScene.CreateLogiKalElevation(Guid.NewGuid(), "Pos. 3"), new ElevationWorkRequirement[0],
                (symbol, messenger) => Enumerable.Empty<PlacementAction>());

            var result = scene.CreateGenerator().Generate(new IElevationWorkProvider[] { provider });

            Assert.Equal(ResponseResult.Failed, result);
            // The element count is unchanged, so the failed run left nothing in the project.
            Assert.Equal(elementsBefore, new FilteredElementCollector(scene.Document).GetElementCount());
            Assert.Contains(TaskDialog.ShownDialogs, dialog => dialog.MainInstruction.Contains("Pos. 3"));
        }
    }
}
