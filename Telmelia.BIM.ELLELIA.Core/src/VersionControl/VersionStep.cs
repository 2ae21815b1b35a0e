/*
 * Immutable pairing of a snapshot with its message. Both are required to be non-null, and the
 * snapshot reference is stored as given, without being copied.
 */
using Telmelia.BIM.Shared.Translations;
using System;

namespace Telmelia.BIM.ELLELIA.Core.VersionControl
{
    public sealed class VersionStep<T> where T : class
    {
        public VersionStep(T snapshot, TranslatedText message)
        {
            _ = snapshot ?? throw new ArgumentNullException(nameof(snapshot));

            Snapshot = snapshot;
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public T Snapshot { get; }

        public TranslatedText Message { get; }
    }
}
