/*
 * One-way cancel flag that never resets; the overload taking sender and args fits EventHandler.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitCancellation
	{
		public bool AbortedWork { get; private set; }

		public void AbortWork(object sender, EventArgs args)
		{
			AbortWork();
		}

		public void AbortWork()
		{
			if(AbortedWork)
				return;

			AbortedWork = true;
		}
	}
}
