/*
 * Progress snapshot of one stepper advance, validated so that 0 <= LastStep <= CurrentStep <=
 * MaximumStep.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitStepperEventArgs : EventArgs
	{
		public string Message { get; }
		public int LastStep { get; }
		public int CurrentStep { get; }
		public int MaximumStep { get; }

		public WorkUnitStepperEventArgs(string message, int lastStep, int currentStep, int maximumStep)
		{
			// Range checks run before the message check, so bad numbers throw
			// ArgumentOutOfRangeException even when message is null.
			if(lastStep < 0)
				throw new ArgumentOutOfRangeException(nameof(lastStep));
			if(currentStep < 0)
				throw new ArgumentOutOfRangeException(nameof(currentStep));
			if(maximumStep < 0)
				throw new ArgumentOutOfRangeException(nameof(maximumStep));

			// Last 4 with current 3 throws, while last 3, current 5 and maximum 5 passes; equal
			// last and current values are allowed.
			if(lastStep > currentStep)
				throw new ArgumentOutOfRangeException($"{nameof(lastStep)} > {nameof(currentStep)}");
			if(maximumStep < lastStep)
				throw new ArgumentOutOfRangeException($"{nameof(maximumStep)} < {nameof(lastStep)}");
			if(maximumStep < currentStep)
				throw new ArgumentOutOfRangeException($"{nameof(maximumStep)} < {nameof(currentStep)}");

			Message = message ?? throw new ArgumentNullException(nameof(message));
			LastStep = lastStep;
			CurrentStep = currentStep;
			MaximumStep = maximumStep;
		}
	}
}
