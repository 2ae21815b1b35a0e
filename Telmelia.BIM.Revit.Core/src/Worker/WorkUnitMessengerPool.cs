/*
 * Keeps one WorkUnitMessenger per scope Guid and enumerates the scopes that have one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitMessengerPool : IReadOnlyCollection<Guid>
	{
		private readonly Dictionary<Guid, WorkUnitMessenger> _scopedMessanges = new Dictionary<Guid, WorkUnitMessenger>();

		public bool HasMessenger(Guid scope)
		{
			// Only checks; unlike GetMessenger, it never creates a messenger.
			return _scopedMessanges.ContainsKey(scope);
		}

		public WorkUnitMessenger GetMessenger(Guid scope)
		{
			// Creates and stores an empty messenger on the first request, so repeated calls for
			// one scope return the same instance.
			if (!_scopedMessanges.TryGetValue(scope, out var workUnitPresenterMessenger))
				workUnitPresenterMessenger = _scopedMessanges[scope] = new WorkUnitMessenger();

			return workUnitPresenterMessenger;
		}

		public int Count => _scopedMessanges.Keys.Count;

		public IEnumerator<Guid> GetEnumerator()
		{
			return _scopedMessanges.Keys.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		
	}
}
