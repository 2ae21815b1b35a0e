/*
 * Immutable outcome of synchronizing the instances of one elevation, identified by its Guid, with
 * a flag telling whether it succeeded.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
	public sealed class SynchronizeInstancesResult
	{
		public SynchronizeInstancesResult(Guid elevationGuid, bool succeeded)
		{
			ElevationGuid = elevationGuid;
			Succeeded = succeeded;
		}

		public Guid ElevationGuid { get; }

		public bool Succeeded { get; }
	}
}
