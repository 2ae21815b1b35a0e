/*
 * Immutable payload sent to version stack observers. It holds the current step's snapshot and
 * message, the kind of change, and how many steps the change moved. Snapshot and message must not
 * be null, while steps is stored as given.
 */
using Telmelia.BIM.Shared.Translations;
using System;

namespace Telmelia.BIM.ELLELIA.Core.VersionControl
{
    public sealed class VersionArgument<T>
        where T : class
    {
        public VersionArgument(T snapshot, TranslatedText message, VersionNotification notification, int steps)
        {
            _ = snapshot ?? throw new ArgumentNullException(nameof(snapshot));

            Snapshot = snapshot;
            Message = message ?? throw new ArgumentNullException(nameof(message));
            Notification = notification;
            Steps = steps;
        }

        public T Snapshot { get; }

        public TranslatedText Message { get; }

        public VersionNotification Notification { get; }

        public int Steps { get; }
    }
}
