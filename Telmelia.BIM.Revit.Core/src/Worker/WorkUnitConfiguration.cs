/*
 * Bundles the stepper, cancellation flag and messenger for a run; AssemblyLine passes this same
 * instance to every child. All three parts are required.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitConfiguration
	{
		public WorkUnitStepper Stepper { get; }
		public WorkUnitCancellation Cancellation { get; }
		public WorkUnitMessenger Messenger { get; }

		public WorkUnitConfiguration(WorkUnitStepper stepper, WorkUnitCancellation cancellation, WorkUnitMessenger messenger)
		{
			Stepper = stepper ?? throw new ArgumentNullException(nameof(stepper));
			Cancellation = cancellation ?? throw new ArgumentNullException(nameof(cancellation));
			Messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
		}
	}
}
