/*
 * Builds constructions from the catalogue base class's suite and runs editing commands on them:
 * merge and split, sash type changes, field resizing, a new elevation and clipboard copy and
 * paste. Each test then checks the grid's surfaces and edges, the sash types on each side of the
 * edge sections and the reported results. The heat transfer test checks the derived areas and
 * U-values. The notification tests record the transaction handler's messages with the private
 * Recorder observer.
 */
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Tests
{
    public sealed class ConstructionTests : CatalogueConstruction
    {
        [Fact]
        public void ConstructionIsBuiltFromTheSuiteWithTheGivenSize()
        {
            var construction = CreateConstruction(1, 1, 1480, 1230);

            // The size comes back as (1230, 1480), so the fourth argument is the field width (X)
            // and the third the height (Y).
            Assert.Equal(new Vector2(1230, 1480), construction.Size.CalculateAbsolutes().GetSize());
            // The construction holds the base class's own container instance, not a copy.
            Assert.Same(SystemContainer, construction.ElevationGridPayload.SystemContainer);
            Assert.Equal(ElevationInformation.Empty, construction.ElevationGridPayload.ElevationInformation);

            // One fixed glazing of the suite's glass, framed by four edges whose sections hold the
            // fixed glazing on the surface's side and the frame on the other.
            var surface = Assert.Single(construction.RootGrid.Elements.OfType<Surface>());
            var insertion = surface.GetPayload<InsertionGridPayload>()!;
            Assert.Equal(FillingType.Glass, insertion.Filling.FillingType);
            Assert.Equal(SashType.FixedInside, insertion.SashType);
            Assert.Equal(4, construction.RootGrid.Elements.OfType<Edge>().Count());
            foreach (var edge in surface.Edges)
            {
                var section = edge.GetPayload<SectionGridPayload>()!.SectionInstance;
                // Sides are numbered 1 and 2, so 3 - side picks the opposite side of the same
                // section.
                var side = edge.GetSurfaceSideNumber(surface);
                Assert.Equal(DatabaseSashType.FixedGlazingInside, section.InstanceSide(side).Sashtype);
                Assert.Equal(DatabaseSashType.Frame, section.InstanceSide(3 - side).Sashtype);
                // A fixed glazing is no fixed unit, for which the editor's drag turns the Ctrl key round.
                Assert.NotEqual(DatabaseSashType.FixedUnit, section.InstanceSide(side).Sashtype);
            }
        }

        [Fact]
        public void SplitGivesEachCellOfAMergedFieldItsOwnInsertion()
        {
            var construction = CreateConstruction(1, 2, 1200, 700);
            var merge = new MergeConstructionCommand(construction, SurfacesLeftToRight(construction), SashType.FixedInside);
            Assert.Equal(ChangeInformationType.Changed, merge.Execute());
            var merged = Assert.Single(construction.RootGrid.Elements.OfType<Surface>());
            // Six edges rather than four: the left and right bars, plus the top and bottom, each
            // still in two pieces, one per former cell.
            Assert.Equal(6, merged.Edges.Count);

            var split = new SplitConstructionCommand(construction, merged);

            Assert.Equal(ChangeInformationType.Changed, split.Execute());
            var surfaces = SurfacesLeftToRight(construction);
            Assert.Equal(2, surfaces.Length);
            // The split removes the merged surface instead of reusing it for one of the cells.
            Assert.DoesNotContain(merged, construction.RootGrid.Elements);
            // The cells share a new middle edge: a mullion with fixed glazing on both sides.
            var middle = surfaces[0].Edges.Intersect(surfaces[1].Edges).Single();
            Assert.Equal(new System.Drawing.Point(1, 0), middle.StartNode);
            var section = middle.GetPayload<SectionGridPayload>()!.SectionInstance;
            Assert.Equal(DatabaseSashType.FixedGlazingInside, section.Side1.Sashtype);
            Assert.Equal(DatabaseSashType.FixedGlazingInside, section.Side2.Sashtype);
            // With two fields of 700, the width is 2 × 700 = 1400. The height of 1200 is unchanged
            // by the merge and split.
            Assert.Equal(new Vector2(1400, 1200), construction.Size.CalculateAbsolutes().GetSize());
        }

        [Fact]
        public void ChangingTheSashTypeMovesTheEdgesOntoSashSections()
        {
            var construction = CreateConstruction(1, 1, 1200, 1000);
            var surface = construction.RootGrid.Elements.OfType<Surface>().Single();

            var command = new ChangeSashTypeConstructionCommand(construction, SashType.TurnTiltInsideLeft, new[] { surface });

            Assert.Equal(ChangeInformationType.Changed, command.Execute());
            Assert.Equal(SashType.TurnTiltInsideLeft, SashTypeOf(surface));
            Assert.All(surface.Edges, edge =>
                Assert.Equal(DatabaseSashType.WindowInside, edge.GetSection().InstanceSide(edge.GetSurfaceSideNumber(surface)).Sashtype));
            // The sash profile of the catalogue's sash sections.
            Assert.Equal(3, surface.SashProfile());

            // Applying the same sash type a second time reports Unchanged, so a repeat command
            // makes no change.
            Assert.Equal(ChangeInformationType.Unchanged,
                new ChangeSashTypeConstructionCommand(construction, SashType.TurnTiltInsideLeft, new[] { surface }).Execute());
        }

        [Fact]
        public void HeatTransferValueWeighsProfilesFillingAndSpacer()
        {
            // Fixed glazing 1000 x 1200 in frames 60 mm wide on the glass side: profile strips of
            // 2 * (1000 + 1200) * 60 mm² (U 1.6), glass 880 x 1080 mm (U 1.1) and a spacer along
            // the glass edge of 2 * (880 + 1080) mm (psi 0.04).
            var construction = CreateConstruction(1, 1, 1200, 1000);

            // The argument order gives 1000 wide and 1200 high.
            var value = HeatTransferValueCalculator.Calculate(construction);

            Assert.Equal(0.264f, value.AreaProfile, 4);
            Assert.Equal(1.6f, value.UValueProfile, 4);
            Assert.Equal(0.9504f, value.FillingGlass.Area, 4);
            Assert.Equal(1.1f, value.FillingGlass.UValue, 4);
            Assert.Equal(3.92f, value.FillingGlass.SpacerLength, 4);
            Assert.Equal(0f, value.FillingPanel.Area, 4);
            // The total, 0.264 + 0.9504 = 1.2144 m², is the sum of the two parts. It is larger
            // than the 1.2 m² outer size because strips of 2 × (1000 + 1200) × 60 count each 60 ×
            // 60 corner twice.
            Assert.Equal(1.2144f, value.AreaTotal, 4);
            // (0.4224 + 1.04544 + 0.1568) / 1.2144 ≈ 1.338: each area is weighted by its U-value,
            // plus the spacer length times psi, divided by the total area.
            Assert.Equal((1.6f * 0.264f + 1.1f * 0.9504f + 0.04f * 3.92f) / 1.2144f, value.UValueTotal, 4);
            // The number is interpolated with the current culture, so the expected text uses the
            // same decimal separator as the code under test.
            Assert.Equal($"{1.1} W/(m²K)", value.FillingGlass.UValueText);
        }

        [Fact]
        public void ChangingAFieldSizeDoesNotReportATransactionEnd()
        {
            // The editor clears its selection on TransactionCommit and TransactionRollback, so a
            // dimension change must report neither.
            var construction = CreateConstruction(1, 2, 1200, 700);
            var notifications = new Recorder();
            ConstructionResizeResult result;
            // The subscription is disposed after the scope, so anything reported when the scope
            // closes is still recorded.
            using (construction.TransactionHandler.Subscribe(notifications))
            using (construction.TransactionHandler.CreateScoped("UpdateMeasure"))
            {
                // The callback gives 800 for every field asked about.
                result = construction.Size[Fields.FieldDirection.AxisX].UpdateFields((_, _) => 800, 0);
                construction.TransactionHandler.Commit();
            }

            Assert.Contains(ConstructionNotification.ChangedDistance, notifications.Values);
            // The left field lies between grid lines 0 and 1: the mullion on line 1 is affected, the right frame bar not.
            var edges = construction.RootGrid.Elements.OfType<Edge>().ToList();
            // Single requires exactly one vertical edge on each grid line, since the grid has one
            // row.
            Assert.Contains(edges.Single(edge => edge.StartNode.X == 1 && edge.EndNode.X == 1), result.AffectedElements);
            Assert.DoesNotContain(edges.Single(edge => edge.StartNode.X == 2 && edge.EndNode.X == 2), result.AffectedElements);
            Assert.DoesNotContain(ConstructionNotification.TransactionCommit, notifications.Values);
            Assert.DoesNotContain(ConstructionNotification.TransactionRollback, notifications.Values);
        }

        [Fact]
        public void ANewElevationReportsTheFormerElementsRemoved()
        {
            var construction = CreateConstruction(1, 2, 1200, 700);
            // Counts every root grid element, surfaces and edges alike, and each must be reported
            // removed once.
            var formerCount = construction.RootGrid.Elements.Count();
            var notifications = new Recorder();
            using (construction.TransactionHandler.Subscribe(notifications))
            {
                Assert.Equal(ChangeInformationType.Changed,
                    new CreateElevationConstructionCommand(construction, SystemContainer, 1, 1, 1480, 1230, false).Execute());
            }

            Assert.Equal(formerCount, notifications.Values.Count(value => value == ConstructionNotification.RemovedElement));
        }

        [Fact]
        public void ClipboardPastesTheCopiedInsertionOntoAnother()
        {
            var construction = CreateConstruction(1, 2, 1200, 700);
            var surfaces = SurfacesLeftToRight(construction);
            Assert.Equal(ChangeInformationType.Changed,
                new ChangeSashTypeConstructionCommand(construction, SashType.TurnTiltInsideLeft, new[] { surfaces[0] }).Execute());
            var clipBoard = new ClipBoardHandler(construction);

            Assert.False(clipBoard.CanPaste(new[] { surfaces[1] }));
            Assert.False(clipBoard.CanCopy(surfaces));
            Assert.True(clipBoard.Copy(new[] { surfaces[0] }));
            // Paste only hands back a command. The insertion changes when that command is executed
            // below.
            Assert.True(clipBoard.Paste(new IReadableGridElement[] { surfaces[1] }, out var command));

            Assert.Equal(ChangeInformationType.Changed, command!.Execute());
            Assert.Equal(SashType.TurnTiltInsideLeft, SashTypeOf(surfaces[1]));
            Assert.Equal(3, surfaces[1].SashProfile());
            // The edge between the two sashes now carries a sash on both sides.
            var middle = surfaces[0].Edges.Intersect(surfaces[1].Edges).Single();
            Assert.Equal(DatabaseSashType.WindowInside, middle.GetSection().Side1.Sashtype);
            Assert.Equal(DatabaseSashType.WindowInside, middle.GetSection().Side2.Sashtype);
        }

        /// <summary>
        /// Collects the notification kinds in arrival order. OnError rethrows, so an error reported
        /// by the handler fails the test.
        /// </summary>
        private sealed class Recorder : System.IObserver<ConstructionArgument>
        {
            public System.Collections.Generic.List<ConstructionNotification> Values { get; } = new();

            public void OnNext(ConstructionArgument value) => Values.Add(value.Notification);

            public void OnError(System.Exception error) => throw error;

            public void OnCompleted() { }
        }
    }
}
