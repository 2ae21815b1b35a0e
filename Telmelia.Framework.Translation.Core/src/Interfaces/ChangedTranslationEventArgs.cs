using Telmelia.Framework.Translation.Core.Interfaces;

using System;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Changedtranslationeventargs
    /// </summary>
    public class ChangedTranslationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ChangedTranslationEventArgs class
        /// </summary>
        /// <param name="newTranslation"></param>
        public ChangedTranslationEventArgs(ITranslationAccessor newTranslation)
        {
            // The event always carries an accessor, so handlers need no null check.
            NewTranslation = newTranslation ?? throw new ArgumentNullException(nameof(newTranslation));
        }

        /// <summary>
        /// Gets the new translation accessor
        /// </summary>
        public ITranslationAccessor NewTranslation { get; }
    }

    /// <summary>
    /// Public delegate for translation file changed
    /// </summary>
    /// <param name="arguments">Translation change data</param>
    public delegate void ChangedTranslationEventHandler(ChangedTranslationEventArgs arguments);
}
