/*
 * Exception for malformed or empty translation text input; StreamSourceReader puts the offending
 * line's details in an inner exception.
 */
using System;

namespace Telmelia.Framework.Translation.Exceptions
{
    public class TranslationException : Exception
    {
        public TranslationException()
        {
        }

        public TranslationException(string message)
            : base(message)
        {
        }

        public TranslationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
