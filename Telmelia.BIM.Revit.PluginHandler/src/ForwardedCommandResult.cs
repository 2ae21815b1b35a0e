/*
 * Outcome of a forwarded command: a ResponseResult plus messages, which default to an empty array
 * and may not be null. GetResult maps the outcome onto Revit's Result.
 */
using Telmelia.BIM.Revit.Core;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class ForwardedCommandResult
    {
        public ForwardedCommandResult(ResponseResult responseResult) : this(responseResult, Array.Empty<string>())
        {
        }

        public ForwardedCommandResult(ResponseResult responseResult, IReadOnlyCollection<string> messages)
        {
            ResponseResult = responseResult;
            Messages = messages ?? throw new ArgumentNullException(nameof(messages));
        }

        public ResponseResult ResponseResult { get; }

        public IReadOnlyCollection<string> Messages { get; }

        /// <summary>
        /// Succeeded, Cancelled and Failed map to the Revit values of the same name. Any other
        /// value, such as an undefined number cast to the enum, throws ArgumentOutOfRangeException.
        /// </summary>
        public Result GetResult()
        {
            switch (ResponseResult)
            {
                case ResponseResult.Succeeded:
                    return Result.Succeeded;
                case ResponseResult.Cancelled:
                    return Result.Cancelled;
                case ResponseResult.Failed:
                    return Result.Failed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ResponseResult), ResponseResult, null);
            }
        }
    }
}
