using System;

namespace Telmelia.Framework.Translation.Core.Interfaces.Exceptions
{
    /// <summary>
    /// Translationexception
    /// </summary>
    public class TranslationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the TranslationException class
        /// </summary>
        public TranslationException() { }
        /// <summary>
        /// Initializes a new instance of the TranslationException class
        /// </summary>
        /// <param name="message"></param>
        public TranslationException(string message) : base(message) { }
        /// <summary>
        /// Initializes a new instance of the TranslationException class
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public TranslationException(string message, Exception inner) : base(message, inner) { }
    }
}
