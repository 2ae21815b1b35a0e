/*
 * Checks the fenestration elements that the elevation bridge derives from EditorElevation
 * fixtures. The tests cover what a fresh grid yields, how a committed sash change reaches
 * observers as one remove-then-add batch, how frame and sash bars meet at corners, and when a sash
 * is marked for exceeding the suite's size limit. Each test builds its own fixtures and disposes
 * them through using.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Tests
{
    public sealed class ElevationBridgeTests
    {
        /// <summary>
        /// Keeps every update in arrival order and counts completions, so one batch shows as
        /// Completed == 1. OnError rethrows, so an error from the bridge fails the test.
        /// </summary>
        private sealed class Recorder : IObserver<UpdateElement<FenestrationElement>>
        {
            public List<UpdateElement<FenestrationElement>> Updates { get; } = new();
            public int Completed { get; private set; }
            public void OnNext(UpdateElement<FenestrationElement> value) => Updates.Add(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() => Completed++;
        }

        /// <summary>
        /// Picks the profile elements of one usage type in the bridge's current order.
        /// </summary>
        private static ProfileElement[] Profiles(ElevationBridge bridge, ProfileUsageType usage) =>
            bridge.FenestrationElements.OfType<ProfileElement>().Where(profile => profile.ProfileUsageType == usage).ToArray();

        [Fact]
        public void ElevationIsRebuiltFromEachCommittedCommand()
        {
            using var editor = new EditorElevation(1, 2, 1200, 1000);
            var bridge = editor.Bridge;

            // Frame (4 bars) and mullion from the suite's sections, two glass panes with fixed-glazing symbols,
            // and the dimension lines.
            var baseProfiles = Profiles(bridge, ProfileUsageType.BaseProfile);
            // A 1×2 grid gives five base profiles: four frame bars and one mullion.
            Assert.Equal(5, baseProfiles.Length);
            var mullion = Assert.Single(baseProfiles, profile => profile.SectionGeometry.SectionBlocks.Single().Name == "70.200");
            // The mullion stands on the boundary between two 1000-wide fields. Its ends stop 60
            // from the bottom and from the top, since 1200 − 60 = 1140.
            Assert.Equal(new Vector2(1000, 60), mullion.StartConnection.Location.Absolute);
            Assert.Equal(new Vector2(1000, 1140), mullion.EndConnection.Location.Absolute);
            Assert.Equal(2, bridge.FenestrationElements.OfType<GlassFillingElement>().Count());
            Assert.All(bridge.FenestrationElements.OfType<SymbolElement>(), symbol => Assert.Equal(SashType.FixedInside, symbol.SashType));
            Assert.Contains(bridge.FenestrationElements.OfType<MeasureLineElement>(), line => line.MeasureLineType == MeasureLineType.AxisMeasure);
            Assert.Contains(bridge.FenestrationElements.OfType<MeasureLineElement>(), line => line.MeasureLineType == MeasureLineType.ProfileMeasure);

            var recorder = new Recorder();
            using (bridge.Subscribe(recorder))
            {
                // The list is copied before the command runs, because the rebuild replaces the
                // bridge's elements.
                var oldElements = bridge.FenestrationElements.ToList();
                var left = editor.Insertions[0];
                EditorElevation.Assert(new ChangeSashTypeConstructionCommand(editor.Construction, SashType.TurnTiltInsideLeft, new[] { left }).Execute());

                // One batch: every old element removed, then every new one added.
                Assert.Equal(1, recorder.Completed);
                // The first oldElements.Count updates must be the removals of exactly the old
                // elements, in their old order. The updates after them must be the additions, in
                // the bridge's new order.
                Assert.Equal(oldElements, recorder.Updates.Take(oldElements.Count).Where(update => update.State == UpdateState.Removed).Select(update => update.Element));
                Assert.Equal(bridge.FenestrationElements, recorder.Updates.Skip(oldElements.Count).Where(update => update.State == UpdateState.Added).Select(update => update.Element));

                var symbol = Assert.Single(bridge.FenestrationElements.OfType<SymbolElement>(), element => element.Origin.AffectedData.Contains(left));
                Assert.Equal(SashType.TurnTiltInsideLeft, symbol.SashType);
                // The hinge-based (UK) symbol is the handle-based (European) one turned half round within the sash.
                var europe = symbol.SymbolDescription.SymbolGeometry[SymbolView.HandleBasedEurope].Path.Single();
                var uk = symbol.SymbolDescription.SymbolGeometry[SymbolView.HingeBasedUk].Path.Single();
                // The centre is the midpoint of the European path's bounding box. For each point
                // p, 2·centre − p is p turned 180° about that centre.
                var centre = (europe.Aggregate(Vector2.Min) + europe.Aggregate(Vector2.Max)) / 2;
                // Zip pairs the points by index, so the UK path must keep the same point order as
                // well as the same shape. The tolerance is 1e-3.
                Assert.All(europe.Zip(uk, (handle, hinge) => Vector2.Distance(2 * centre - handle, hinge)), distance => Assert.True(distance < 1e-3f));
                // The left field spans 0–1000 by 0–1200, so the symbol lies at least 40 inside
                // each of its edges.
                Assert.True(europe.All(point => point.X > 40 && point.X < 960 && point.Y > 40 && point.Y < 1160));
                // The one sash contributes four sash bars.
                Assert.Equal(4, Profiles(bridge, ProfileUsageType.SashProfile).Length);

                // An evaluation without changes leaves the elements and the subscribers alone.
                var current = bridge.FenestrationElements.ToList();
                // With every flag false, the bridge keeps its element list and sends no batch, so
                // Completed stays at 1.
                bridge.UpdateElevation(new ConstructionEvaluation(false, false, false, false, false));
                Assert.Equal(current, bridge.FenestrationElements);
                Assert.Equal(1, recorder.Completed);
            }
        }

        [Fact]
        public void FrameBarsJoinButtAndSashBarsAreMitred()
        {
            using var editor = new EditorElevation(1, 1, 1200, 1000);
            EditorElevation.Assert(new ChangeSashTypeConstructionCommand(editor.Construction, SashType.TurnTiltInsideLeft, editor.Insertions).Execute());

            // The suite's frame joint is not a mitre: the horizontal bars end at the vertical bars, whose frame section
            // towards a sash is 50 mm wide.
            var frame = Profiles(editor.Bridge, ProfileUsageType.BaseProfile);
            // The bottom bar is the one whose both ends lie at Y = 0.
            var bottom = Assert.Single(frame, profile => profile.StartConnection.Location.Absolute.Y == 0 && profile.EndConnection.Location.Absolute.Y == 0);
            Assert.Equal(new Vector2(50, 0), bottom.StartConnection.Location.Absolute);
            // The bar runs from 50 to 950 (1000 − 50), stopping at both vertical bars.
            Assert.Equal(new Vector2(950, 0), bottom.EndConnection.Location.Absolute);
            // No frame connection carries any machining, at either end.
            Assert.All(frame, profile => Assert.Empty(profile.StartConnection.Machinings.Concat(profile.EndConnection.Machinings)));

            // Each sash bar is mitred at both ends, on the diagonal of the corner.
            var sash = Profiles(editor.Bridge, ProfileUsageType.SashProfile);
            Assert.Equal(4, sash.Length);
            Assert.All(sash.SelectMany(profile => new[] { profile.StartConnection, profile.EndConnection }), connection =>
            {
                var miter = Assert.IsType<MiterMachining>(Assert.Single(connection.Machinings));
                // Equal absolute normal components, to four decimals, put the cut plane at 45° to
                // the bars.
                Assert.Equal(Math.Abs(miter.CutPlane.Normal.X), Math.Abs(miter.CutPlane.Normal.Y), 4);
            });
        }

        [Fact]
        public void SashBeyondTheSuitesSizeLimitIsMarked()
        {
            using var narrow = new EditorElevation(1, 1, 1200, 1000);
            // The wide fixture is 2000 wide, above the 1400 limit; the narrow one at 1000 stays
            // below it.
            using var wide = new EditorElevation(1, 1, 1200, 2000);
            EditorElevation.Assert(new ChangeSashTypeConstructionCommand(narrow.Construction, SashType.TurnTiltInsideLeft, narrow.Insertions).Execute());
            EditorElevation.Assert(new ChangeSashTypeConstructionCommand(wide.Construction, SashType.TurnTiltInsideLeft, wide.Insertions).Execute());

            Assert.Empty(narrow.Bridge.FenestrationElements.OfType<RestrictionViolationElement>());
            // The turn-tilt sash allows at most 1400 mm width.
            var violation = Assert.Single(wide.Bridge.FenestrationElements.OfType<RestrictionViolationElement>());
            Assert.NotEmpty(violation.CreateMessage());
            // The violation's origin leads back to the offending insertion, not just to the
            // construction.
            Assert.Contains(wide.Insertions[0], violation.Origin.AffectedData);
        }
    }
}
