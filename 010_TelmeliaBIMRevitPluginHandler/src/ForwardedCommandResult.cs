/*
 * Carries a forwarded command's outcome: a Revit Result status plus a collection of messages. The
 * one-argument constructor supplies an empty array, so Messages is never null, and the
 * two-argument constructor rejects null.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class ForwardedCommandResult
    {
        public ForwardedCommandResult(Autodesk.Revit.UI.Result resultStatus)
            : this(resultStatus, Array.Empty<string>())
        {
        }

        public ForwardedCommandResult(Autodesk.Revit.UI.Result resultStatus, IReadOnlyCollection<string> messages)
        {
            ResultStatus = resultStatus;
            Messages = messages ?? throw new ArgumentNullException(nameof(messages));
        }

        public Autodesk.Revit.UI.Result ResultStatus { get; }

        public IReadOnlyCollection<string> Messages { get; }
    }
}
