using System;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Exception that is thrown in case of an internal problem detected by the operating system which relates to processes
    /// </summary>
    [Serializable]
    public sealed class ProcessLastErrorException : ProcessException
    {
        public ProcessLastErrorException(string message)
            : base(message)
        { }

        /// <summary>
        /// An empty message is used when none is given.
        /// </summary>
        public ProcessLastErrorException()
            : this(string.Empty)
        { }
    }
}
