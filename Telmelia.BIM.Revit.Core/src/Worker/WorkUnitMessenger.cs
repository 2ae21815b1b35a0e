/*
 * Append-only message log: messages can be added and read in insertion order but never removed,
 * and null messages are rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitMessenger : IReadOnlyCollection<WorkUnitMessage>
	{
		private readonly List<WorkUnitMessage> _messages = new List<WorkUnitMessage>();

		public void AddMessage(WorkUnitMessage message)
		{
			_messages.Add(message ?? throw new ArgumentNullException(nameof(message)));
		}

		public int Count => _messages.Count;

		public IEnumerator<WorkUnitMessage> GetEnumerator()
		{
			// Adding a message while this enumerator is in use makes the List enumerator throw.
			return _messages.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		
	}
}
