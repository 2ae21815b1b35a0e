/*
 * Tests a generic undo and redo stack against a document whose snapshot is its text. Commits store
 * snapshots, stepping applies them back to the document, and a subscribed recorder receives each
 * change with its snapshot and step count. The stack must be set up before it accepts a commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.Shared.Translations;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Core.Tests;

public class VersionStackTests
{
    /// <summary>The edited state: a text, snapshotted as itself.</summary>
    private sealed class Document : IVersionSource<string>
    {
        public string Text = "";
        public string GenerateSnapshot() => Text;
        public void ApplySnapshot(string snapshot) => Text = snapshot;
    }

    private sealed class Recorder : IObserver<VersionArgument<string>>
    {
        public readonly List<(VersionNotification Notification, string Snapshot, int Steps)> Received = new();
        public void OnNext(VersionArgument<string> value) => Received.Add((value.Notification, value.Snapshot, value.Steps));
        /// <summary>
        /// Rethrowing makes a reported error fail the test rather than vanish.
        /// </summary>
        public void OnError(Exception error) => throw error;
        public void OnCompleted() { }
    }

    private static TranslatedText Message(string text) => new(() => text);

    [Fact]
    public void UndoAndRedoApplySnapshotsAndNotifyUnderTheEditorsNames()
    {
        var document = new Document { Text = "A" };
        // The second argument is the limit the test relies on: three commits into a stack of 2
        // leave StepsBackward at 2.
        var stack = new VersionStack<string>(document, 2);
        var recorder = new Recorder();
        stack.Subscribe(recorder);

        stack.Setup(Message("bereit"));
        foreach (var text in new[] { "B", "C", "D" })
        {
            document.Text = text;
            stack.Commit(Message(text));
        }

        // Two undoable steps are kept, the latest first: the baseline A was dropped.
        Assert.Equal(2, stack.StepsBackward);
        Assert.Equal(new[] { "D", "C" }, stack.IterateStepsBackward().Select(step => step.Snapshot));

        // Two steps back from D pass C and land on B, and the last notification is a single Undone
        // carrying Steps 2.
        stack.StepBackward(2);
        Assert.Equal("B", document.Text);
        Assert.Equal((VersionNotification.Undone, "B", 2), recorder.Received.Last());

        stack.StepForward();
        Assert.Equal("C", document.Text);
        Assert.Equal((VersionNotification.Redone, "C", 1), recorder.Received.Last());

        // An unsaved change is discarded by stepping to the current state.
        document.Text = "verworfen";
        // According to the sequence checked at the end, re-applying C here is notified as
        // SteppedForward.
        stack.StepCurrent();
        Assert.Equal("C", document.Text);

        // A new commit drops what could be redone.
        document.Text = "E";
        stack.Commit(Message("E"));
        // D could still be redone after returning to C, and committing E removes it.
        Assert.Equal(0, stack.StepsForward);

        Assert.Equal(
            new[]
            {
                VersionNotification.Transacted, VersionNotification.Added, VersionNotification.Added, VersionNotification.Added,
                VersionNotification.Undone, VersionNotification.Redone, VersionNotification.SteppedForward, VersionNotification.Added
            },
            recorder.Received.Select(received => received.Notification).ToArray());
    }

    [Fact]
    public void StepsBeyondTheHistoryAreRefused()
    {
        var stack = new VersionStack<string>(new Document(), 5);
        Assert.Throws<InvalidOperationException>(() => stack.Commit(Message("x")));

        stack.Setup(Message("bereit"));
        // After Setup alone there is no step in either direction, so one default step each way is
        // out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => stack.StepBackward());
        Assert.Throws<ArgumentOutOfRangeException>(() => stack.StepForward());
    }
}
