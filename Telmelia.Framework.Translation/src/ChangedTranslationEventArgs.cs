/*
 * Carries the Translation that has just become current, for handlers notified when the global
 * instance is replaced.
 */
using System;

namespace Telmelia.Framework.Translation
{
    public  class ChangedTranslationEventArgs : EventArgs
    {
        public ChangedTranslationEventArgs(Translation newTranslation)
        {
            NewTranslation = newTranslation;
        }

        public Translation NewTranslation { get; }
    }
}
