using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    /// <summary>
    /// Describes one change reported through a transaction. The affected element is never null.
    /// </summary>
    public sealed class ConstructionArgument
    {
        public ConstructionArgument(ConstructionNotification notification, IReadableGridElement affectedElement)
        {
            Notification = notification;
            AffectedElement = affectedElement ?? throw new ArgumentNullException(nameof(affectedElement));
        }

        public ConstructionNotification Notification { get; }

        public IReadableGridElement AffectedElement { get; }
    }
}
