/*
 * Immutable message with a severity; its text must be non-null but may be empty.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class WorkUnitMessage
	{
		public ResponseSeverity Severity { get; }
		public string Message { get; }

		public WorkUnitMessage(ResponseSeverity severity, string message)
		{
			Severity = severity;
			Message = message ?? throw new ArgumentNullException(nameof(message));
		}
	}
}
