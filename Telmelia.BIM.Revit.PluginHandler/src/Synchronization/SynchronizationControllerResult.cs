/*
 * Pairs a ResponseResult with a message. The one-argument constructor passes an empty string, so
 * HasMessage is false for it. A null message is rejected with ArgumentNullException.
 */
using System;
using Telmelia.BIM.Revit.Core;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    public sealed class SynchronizationControllerResult {
        public SynchronizationControllerResult(ResponseResult responseResult) : this(responseResult, String.Empty) {
        }

        public SynchronizationControllerResult(ResponseResult responseResult, string message) {
            this.ResponseResult = responseResult;
            this.Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public ResponseResult ResponseResult { get; }
        public string Message { get; }

        /// <summary>
        /// Treats the empty default message as no message.
        /// </summary>
        public bool HasMessage => !String.IsNullOrEmpty(this.Message);
    }
}
