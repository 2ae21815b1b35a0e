/*
 * Base for synchronization warnings, holding a required message, a critical flag and a timestamp
 * taken from local time when the warning is constructed.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
	public abstract class SynchronizationWarning
	{
		protected SynchronizationWarning(string messsage, bool critical)
		{
			Messsage = messsage ?? throw new ArgumentNullException(nameof(messsage));
			Critical = critical;
		}

		public DateTime TimeStamp { get; } = DateTime.Now;

		public string Messsage { get; }

		public bool Critical { get; }
	}
}
