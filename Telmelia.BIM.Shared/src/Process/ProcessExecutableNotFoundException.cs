using System;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Exception that is thrown in case a process is required as an executable but none is found in the search paths
    /// </summary>
    [Serializable]
    public sealed class ProcessExecutableNotFoundException : ProcessException
    {
        public ProcessExecutableNotFoundException(string message)
            : base(message)
        { }

        /// <summary>
        /// An empty message is used when none is given.
        /// </summary>
        public ProcessExecutableNotFoundException()
            : this(string.Empty)
        { }
    }
}
