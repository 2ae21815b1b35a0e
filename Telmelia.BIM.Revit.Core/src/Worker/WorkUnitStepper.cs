/*
 * Tracks progress from 0 up to a fixed maximum and pushes a WorkUnitStepperEventArgs to observers
 * on each advance, keeping every event in PreviousSteps. New subscribers first receive the latest
 * event, or a zero-progress event if no step has been taken yet, so they can show the current
 * state at once.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitStepper : IObservable<WorkUnitStepperEventArgs>
	{
		private readonly List<WorkUnitStepperEventArgs> _previousSteps = new List<WorkUnitStepperEventArgs>();
		private readonly ObserverManager<WorkUnitStepperEventArgs> _observerManager = new ObserverManager<WorkUnitStepperEventArgs>();

		public int CurrentStep { get; private set; }

		public int MaximumStep { get; }

		public int RemainingSteps => MaximumStep - CurrentStep;

		/// <summary>
		/// True only when CurrentStep equals MaximumStep, so a stepper built with 0 is finished
		/// from the start.
		/// </summary>
		public bool Finished => RemainingSteps == 0;

		public IReadOnlyCollection<WorkUnitStepperEventArgs> PreviousSteps => _previousSteps;

		public WorkUnitStepper(int maximumStep)
		{
			if(maximumStep < 0)
					throw new ArgumentOutOfRangeException(nameof(maximumStep));

			CurrentStep = 0;
			MaximumStep = maximumStep;
		}

		public void NextWorkStep(string message, int steps = 1)
		{
			if(message == null)
				throw new ArgumentNullException(nameof(message));
			if(steps <= 0)
				throw new ArgumentOutOfRangeException(nameof(steps));

			var lastStep = CurrentStep;
			CurrentStep = CurrentStep + steps;

			// With a maximum of 10 and a current step of 8, advancing by 2 reaches 10 and
			// Finished, while advancing by 3 throws.
			if(MaximumStep < CurrentStep)
				throw new InvalidOperationException($"Value of {nameof(CurrentStep)} is larger than {nameof(MaximumStep)}.");

			var eventArgs = new WorkUnitStepperEventArgs(message, lastStep, CurrentStep, MaximumStep);

			_observerManager.OnNext(eventArgs);
			// Observers receive OnCompleted after every OnNext, not just at the end.
			_observerManager.OnCompleted();
			_previousSteps.Add(eventArgs);

		}

		public IDisposable Subscribe(IObserver<WorkUnitStepperEventArgs> observer)
		{
			if(observer == null)
				throw new ArgumentNullException(nameof(observer));

			// The replayed event goes only to the new observer, before it is registered.
			var firstStep = _previousSteps.Count > 0 ? _previousSteps[_previousSteps.Count - 1] : new WorkUnitStepperEventArgs(string.Empty, 0, 0, MaximumStep);
			observer.OnNext(firstStep);
			observer.OnCompleted();

			return _observerManager.Subscribe(observer);
		}
	}
}
