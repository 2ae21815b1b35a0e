/*
 * Immutable title/text pair: both values are fixed at construction, a null for either throws, and
 * empty strings are accepted.
 */
using System;

namespace Telmelia.BIM.Shared.Dialogs.Models
{
    public sealed class TextWithTitle
    {
        #region Constructor
        public TextWithTitle(string title, string text)
        {
            Title = title ?? throw new ArgumentNullException("title");
            Text = text ?? throw new ArgumentNullException("text");
        }
        #endregion


        #region Public properties
        public string Title { get; }
        public string Text { get; }
        #endregion
    }
}
