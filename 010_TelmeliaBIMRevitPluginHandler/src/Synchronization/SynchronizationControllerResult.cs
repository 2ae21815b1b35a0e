/*
 * Holds the outcome of a synchronization as a result type together with a message that cannot be
 * changed afterwards.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationControllerResult
    {
        public SynchronizationControllerResult(SynchronizationControllerResultType resultType)
            : this(resultType, string.Empty)
        {
        }

        public SynchronizationControllerResult(SynchronizationControllerResultType resultType, string message)
        {
            this.ResultType = resultType;
            // A null message throws, and the one-argument constructor passes an empty string
            // instead.
            this.Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public SynchronizationControllerResultType ResultType { get; }

        public string Message { get; }
    }
}
