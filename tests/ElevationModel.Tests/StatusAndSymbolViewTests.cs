/*
 * Covers the fixture's status handler: picking a symbol selects the elements of its insertion, the
 * selection moves onto the new elements after a rebuild, and Clear sends one empty notification
 * per occupied status. A second test checks the default symbol view chosen by region while the
 * thread culture varies; it restores the culture in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Tests
{
    public sealed class StatusAndSymbolViewTests
    {
        /// <summary>
        /// Keeps every status notification in order. OnCompleted is ignored and OnError rethrows.
        /// </summary>
        private sealed class Recorder : IObserver<StatusHandlerArguments>
        {
            public List<StatusHandlerArguments> Arguments { get; } = new();
            public void OnNext(StatusHandlerArguments value) => Arguments.Add(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() { }
        }

        [Fact]
        public void SelectionCoversTheInsertionAndFollowsItThroughARebuild()
        {
            using var editor = new EditorElevation(1, 2, 1200, 1000);
            var handler = editor.StatusHandler;
            var left = editor.Insertions[0];
            // The symbol is looked up again on every call, because a rebuild replaces the element
            // objects. Single throws unless exactly one symbol belongs to that insertion.
            SymbolElement SymbolOf(int index) => editor.Bridge.FenestrationElements.OfType<SymbolElement>().Single(symbol => symbol.Origin.AffectedData.Contains(editor.Insertions[index]));
            var recorder = new Recorder();
            using var unsubscriber = handler.Subscribe(recorder);

            // Picking the symbol selects every element of its insertion, and nothing of the other one.
            Assert.True(handler.Set(new[] { SymbolOf(0) }, StatusType.Selected));
            var selected = handler.Get(StatusType.Selected);
            Assert.Contains(selected, element => element is GlassFillingElement && element.Origin.AffectedData.Contains(left));
            Assert.DoesNotContain(SymbolOf(1), selected);
            // The first Set sends exactly one notification, and its NewElements equal what Get
            // returns.
            Assert.Equal(selected, Assert.Single(recorder.Arguments).NewElements);
            // Setting the same symbol again changes nothing, so Set returns false.
            Assert.False(handler.Set(new[] { SymbolOf(0) }, StatusType.Selected));

            // A sash change rebuilds all elements; the selection stays on the same insertion.
            EditorElevation.Assert(new ChangeSashTypeConstructionCommand(editor.Construction, SashType.TurnTiltInsideLeft, new[] { left }).Execute());
            // SymbolOf(0) is now a rebuilt object, so its presence shows that the handler carried
            // the status over onto the new elements.
            Assert.Contains(SymbolOf(0), handler.Get(StatusType.Selected));
            Assert.Equal(SashType.TurnTiltInsideLeft, SymbolOf(0).SashType);
            // Its front is drawn dashed (the ninth pattern, 018's Dash) and its back dotted (the fourth).
            var geometry = SymbolOf(0).SymbolDescription.SymbolGeometry[SymbolView.HandleBasedEurope];
            Assert.Equal((LogiKalLinePattern.Pattern9, LogiKalLinePattern.Pattern4), (geometry.FrontPattern, geometry.BackPattern));

            // Clearing tells once per status that held elements.
            Assert.True(handler.Set(new[] { SymbolOf(1) }, StatusType.Highlighted));
            // The earlier notifications are dropped, so only those sent by Clear remain to check.
            recorder.Arguments.Clear();
            handler.Clear();
            // One notification per status, Selected before Highlighted, because only these two
            // held elements.
            Assert.Equal(new[] { StatusType.Selected, StatusType.Highlighted }, recorder.Arguments.Select(arguments => arguments.StatusType).ToArray());
            Assert.All(recorder.Arguments, arguments => Assert.Empty(arguments.NewElements));
            Assert.Empty(handler.Get(StatusType.Selected));
        }

        [Fact]
        public void DefaultSymbolViewComesFromTheUsersRegionWhereKernel32IsMissing()
        {
            // The culture belongs to the thread, so it is saved here and put back in finally for
            // later tests on the same thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under Mono the user's region is that of the process culture (on Windows: GetUserGeoID).
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-GB");
                // ClearCachedData discards cached culture and region data, so the next lookup sees
                // the new thread culture.
                CultureInfo.CurrentCulture.ClearCachedData();
                Assert.Equal(SymbolView.HingeBasedUk, SymbolViewLocations.GetSymbolViewByRegion(CultureInfo.GetCultureInfo("en-GB")));

                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                CultureInfo.CurrentCulture.ClearCachedData();
                // The argument is still en-GB; only the thread culture changed, and the result
                // changes with it.
                Assert.Equal(SymbolView.HandleBasedEurope, SymbolViewLocations.GetSymbolViewByRegion(CultureInfo.GetCultureInfo("en-GB")));
                // A neutral culture always gets the default.
                Assert.Equal(SymbolView.HandleBasedEurope, SymbolViewLocations.GetSymbolViewByRegion(CultureInfo.GetCultureInfo("en")));
            }
            finally
            {
                // The saved culture is restored even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.CurrentCulture.ClearCachedData();
            }
        }
    }
}
