/*
 * A work unit made of other work units that run in order against one target. Its step count is the
 * sum of its children's counts, and setting its WorkLoad hands the same load to every child.
 * DoWork runs the children one by one and stops at cancellation or at the first result that is not
 * Succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class AssemblyLine<TWorkLoad, TWorkTarget> : WorkUnit<TWorkLoad, TWorkTarget>
		where TWorkLoad : class, IWorkLoad
		where TWorkTarget : class, IWorkTarget
	{
		private readonly List<WorkUnit<TWorkLoad, TWorkTarget>> _workUnits = new List<WorkUnit<TWorkLoad, TWorkTarget>>();

		public AssemblyLine(IReadOnlyList<WorkUnit<TWorkLoad, TWorkTarget>> workUnits)
		{
			if (workUnits == null)
				throw new ArgumentNullException(nameof(workUnits));

			// Null entries are rejected with their index in the message, for example workUnits[2].
			for (var x = 0; x < workUnits.Count; x++)
				_workUnits.Add(workUnits[x] ?? throw new ArgumentNullException($"{nameof(workUnits)}[{x}]"));
		}

		public override int DetermineWork()
		{
			return _workUnits.Sum(workUnit => workUnit.DetermineWork());
		}

		public override ResponseResult DoWork(TWorkTarget workTarget, WorkUnitConfiguration workUnitConfiguration)
		{
			if (workTarget == null)
				throw new ArgumentNullException(nameof(workTarget));
			if (workUnitConfiguration == null)
				throw new ArgumentNullException(nameof(workUnitConfiguration));


			foreach (var workUnit in _workUnits)
			{
				if (workUnitConfiguration.Cancellation.AbortedWork)
					return ResponseResult.Cancelled;

				var expectedStepCount = workUnit.DetermineWork();

				var currentStep = workUnitConfiguration.Stepper.CurrentStep;
				var response = workUnit.DoWork(workTarget, workUnitConfiguration);
				if (response != ResponseResult.Succeeded)
					return response;

				var usedSteps = workUnitConfiguration.Stepper.CurrentStep - currentStep;
				// Each child must advance the shared stepper by exactly the count it reported, so
				// a unit reporting 3 that moves CurrentStep from 5 to 7 throws.
				if (expectedStepCount != usedSteps)
					throw new ArgumentException($"{expectedStepCount} steps expected but {usedSteps} steps done in {workUnit.WorkLoad}");
			}

			return ResponseResult.Succeeded;
		}

		protected override void PrepareWork()
		{
			foreach (var workUnit in _workUnits)
				workUnit.WorkLoad = WorkLoad;
		}
	}
}
