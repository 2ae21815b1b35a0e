/*
 * Checks which view kinds ViewPlacementValidator allows for element placement, replacement,
 * callouts and manual sill heights, and which template type ElevationWorkSettings requires for
 * each hosting behaviour.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Xunit;

namespace Telmelia.BIM.Revit.FamilyGeneration.Tests
{
    public sealed class ViewPlacementValidatorTests
    {
        [Fact]
        public void Validator_AllowsFloorPlansAndRefusesDraftingViewsAndSchedules()
        {
            var scene = new RevitScene();
            // The active view of the new project is used as the floor plan.
            var floorPlan = (View)scene.Document.ActiveView;
            ViewDrafting draftingView;
            ViewSchedule schedule;
            // Both views are created inside one transaction, since the document is otherwise
            // read-only.
            using (var transaction = new Transaction(scene.Document, "views"))
            {
                transaction.Start();
                var draftingType = scene.Document.CollectElements<ViewFamilyType>().First(type => type.ViewFamily == ViewFamily.Drafting);
                draftingView = ViewDrafting.Create(scene.Document, draftingType.Id);
                // The schedule lists the Windows category.
                schedule = ViewSchedule.CreateSchedule(scene.Document, new ElementId(BuiltInCategory.OST_Windows));
                transaction.Commit();
            }

            Assert.True(ViewPlacementValidator.IsElementPlacementAllowed(floorPlan));
            Assert.True(ViewPlacementValidator.IsCalloutPlacementAllowed(floorPlan));
            // A floor plan allows placement and callouts, but not a manual sill height.
            Assert.False(ViewPlacementValidator.IsManualSillHeightAllowed(floorPlan));
            Assert.False(ViewPlacementValidator.IsElementPlacementAllowed(draftingView));
            Assert.False(ViewPlacementValidator.IsElementReplacementAllowed(draftingView));
            Assert.False(ViewPlacementValidator.IsElementPlacementAllowed(schedule));
            // A schedule refuses placement and callouts but allows replacing elements.
            Assert.True(ViewPlacementValidator.IsElementReplacementAllowed(schedule));
            Assert.False(ViewPlacementValidator.IsCalloutPlacementAllowed(schedule));
            // A null view gives false instead of an exception.
            Assert.False(ViewPlacementValidator.IsElementPlacementAllowed(null));
        }

        [Fact]
        public void WorkSettings_WallTemplateOnlyForElevationsInTheWallPlane()
        {
            // A rectangular 2D elevation hosted in a wall needs the wall template.
            Assert.Equal(TemplateType.WindowWall,
                new ElevationWorkSettings(ElevationShape.Rectangular, ElevationWorkPlane.TwoDimensional).GetRequiredTemplateType(FamilyHostingBehavior.Wall));
            // A complex 3D elevation gets no template for wall hosting, but gets the metric
            // template when it is not hosted.
            Assert.Null(new ElevationWorkSettings(ElevationShape.Complex, ElevationWorkPlane.ThreeDimensional).GetRequiredTemplateType(FamilyHostingBehavior.Wall));
            Assert.Equal(TemplateType.TemplateMetric,
                new ElevationWorkSettings(ElevationShape.Complex, ElevationWorkPlane.ThreeDimensional).GetRequiredTemplateType(FamilyHostingBehavior.None));
            // Roof hosting gives no template, even for a rectangular 2D elevation.
            Assert.Null(new ElevationWorkSettings(ElevationShape.Rectangular, ElevationWorkPlane.TwoDimensional).GetRequiredTemplateType(FamilyHostingBehavior.Roof));
        }
    }
}
