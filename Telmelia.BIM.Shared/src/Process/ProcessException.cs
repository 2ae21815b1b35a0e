using System;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Base exception for process related exceptions
    /// </summary>
    [Serializable]
    public abstract class ProcessException : Exception
    {
        protected ProcessException(string message)
            : base(message)
        { }

        /// <summary>
        /// An empty message is used when none is given, never null.
        /// </summary>
        protected ProcessException()
            : this(string.Empty)
        { }
    }
}
