/*
 * Undo and redo history built from snapshots of a version source. The backward list ends with the
 * current state, preceded by older states, and the forward list holds undone states with the next
 * redo at its end. Setup must run first: it clears both lists and records the initial snapshot.
 * Commit appends a new snapshot, trims the oldest entries to respect the step limit and drops the
 * redo states. The step methods move entries between the lists, apply the last backward snapshot
 * to the source, and then notify observers.
 */
using Telmelia.BIM.Shared.Observable;
using Telmelia.BIM.Shared.Translations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Core.VersionControl
{
    public sealed class VersionStack<T> : IObservable<VersionArgument<T>>
        where T : class
    {
        private readonly IVersionSource<T> _versionSource;
        /// <summary>
        /// The maximum number of undo steps kept. A value of 0 makes Commit keep only the newest
        /// snapshot.
        /// </summary>
        private readonly int _possibleSteps;

        private readonly ObserverManager<VersionArgument<T>> _observer = new ObserverManager<VersionArgument<T>>();
        private readonly IList<VersionStep<T>> _stepForwardContainer = new List<VersionStep<T>>();
        private readonly IList<VersionStep<T>> _stepBackwardContainer = new List<VersionStep<T>>();

        public VersionStack(IVersionSource<T> versionSource, int possibleSteps)
        {
            if (possibleSteps < 0) throw new ArgumentOutOfRangeException(nameof(possibleSteps), possibleSteps, null);

            _versionSource = versionSource ?? throw new ArgumentNullException(nameof(versionSource));
            _possibleSteps = possibleSteps;
        }

        public int StepsForward => _stepForwardContainer.Count;

        public int StepsBackward
        {
            get
            {
                // The current entry is not counted as a step, so [A,B,C] gives 2. An empty list
                // gives 0 instead of -1.
                if (_stepBackwardContainer.Count == 0) return 0;

                return _stepBackwardContainer.Count - 1;
            }
        }

        public IEnumerable<VersionStep<T>> IterateStepsForward()
        {
            ThrowIfNotSetup();

            // The field's static type is IList, so this is LINQ's Reverse: it yields the next redo
            // first and leaves the list unchanged.
            return _stepForwardContainer.Reverse();
        }

        public IEnumerable<VersionStep<T>> IterateStepsBackward()
        {
            ThrowIfNotSetup();

            // Yields the entries newest first, starting with the current one and leaving out the
            // oldest, so the count matches StepsBackward. For example, [A,B,C] yields C and then
            // B, the entries that one and two backward steps would remove.
            return _stepBackwardContainer.Skip(1).Reverse();
        }

        public void Setup(TranslatedText commitMessage)
        {
            if (commitMessage == null) throw new ArgumentNullException(nameof(commitMessage));

            _stepForwardContainer.Clear();
            _stepBackwardContainer.Clear();
            var snapshot = _versionSource.GenerateSnapshot();

            var step = new VersionStep<T>(snapshot, commitMessage);
            _stepBackwardContainer.Add(step);

            NotifyLast(VersionNotification.Setup, 0);
        }

        public void Commit(TranslatedText commitMessage)
        {
            ThrowIfNotSetup();
            if (commitMessage == null) throw new ArgumentException(nameof(commitMessage));

            var snapshot = _versionSource.GenerateSnapshot();
            var step = new VersionStep<T>(snapshot, commitMessage);

            // Example with a limit of 2: [A,B,C] has 2 undo steps, so A is dropped, and adding D
            // gives [B,C,D]. With a limit of 0 every entry is removed before the new one is added.
            while (_stepBackwardContainer.Count > 0 && StepsBackward >= _possibleSteps)
            {
                _stepBackwardContainer.RemoveAt(0);
            }

            _stepBackwardContainer.Add(step);
            // A new commit starts a new branch, so the undone states can no longer be redone.
            _stepForwardContainer.Clear();

            // No snapshot is applied here, because the snapshot was just taken from the source,
            // which already holds that state.
            NotifyLast(VersionNotification.Commit, 1);
        }

        public void StepBackward(int steps = 1)
        {
            ThrowIfNotSetup();
            // Because steps cannot exceed StepsBackward, the oldest entry never leaves the
            // backward list, and the stack stays set up.
            if (steps < 1 || StepsBackward < steps) throw new ArgumentOutOfRangeException(nameof(steps), steps, null);

            // Each pass moves the last backward entry to the end of the forward list. From
            // [A,B,C,D], stepping back 2 leaves [A,B] with forward [D,C], so C is the next redo.
            for (var i = 1; i <= steps; i++)
            {
                var index = _stepBackwardContainer.Count - 1;
                var step = _stepBackwardContainer[index];

                _stepBackwardContainer.RemoveAt(index);
                _stepForwardContainer.Add(step);
            }

            // Only the final state is applied, once, after all the moves.
            ApplyLastSnapshot();
            NotifyLast(VersionNotification.JumpBackward, steps);
        }

        public void StepCurrent()
        {
            ThrowIfNotSetup();

            // Restores the source to the current entry's snapshot without moving through the
            // history.
            ApplyLastSnapshot();
            NotifyLast(VersionNotification.JumpCurrent, 0);
        }

        public void StepForward(int steps = 1)
        {
            ThrowIfNotSetup();
            if (steps < 1 || StepsForward < steps) throw new ArgumentOutOfRangeException(nameof(steps), steps, null);

            for (var i = 1; i <= steps; i++)
            {
                var index = _stepForwardContainer.Count - 1;
                var step = _stepForwardContainer[index];

                _stepForwardContainer.RemoveAt(index);
                _stepBackwardContainer.Add(step);
            }

            ApplyLastSnapshot();
            NotifyLast(VersionNotification.JumpForward, steps);
        }

        private void ThrowIfNotSetup()
        {
            // An empty backward list is the only marker of not being set up. Commit and the step
            // methods never empty the list, so this can only happen before Setup.
            if (_stepBackwardContainer.Count == 0) throw new InvalidOperationException($"{nameof(VersionStack<T>)} is not setup.");
        }

        private void ApplyLastSnapshot()
        {
            var lastStep = _stepBackwardContainer.Last();
            _versionSource.ApplySnapshot(lastStep.Snapshot);
        }

        /// <remarks>
        /// Complete functionality requires to always apply the snapshot first, then to notify about it.
        /// </remarks>
        private void NotifyLast(VersionNotification notification, int steps)
        {
            var step = _stepBackwardContainer.Last();
            // The argument carries the current entry, which is the state now applied, even after a
            // backward or forward jump.
            var argument = new VersionArgument<T>(step.Snapshot, step.Message, notification, steps);

            _observer.OnNext(argument);
            _observer.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<VersionArgument<T>> observer)
        {
            return _observer.Subscribe(observer);
        }
    }
}
