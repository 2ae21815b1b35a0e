using Telmelia.Framework.Translation.Core.Interfaces;

using System;

namespace Telmelia.Framework.Translation.Core.Interfaces.Exceptions
{
    /// <summary>
    /// Languagenotfoundexception
    /// </summary>
    public class LanguageNotFoundException : Exception
    {

        /// <summary>
        /// Initializes a new instance of the LanguageNotFoundException class
        /// </summary>
        /// <param name="reason"></param>
        public LanguageNotFoundException(string reason) : base(reason) { }
    }
}
