using System;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.Revit.Core.Worker
{
    /// <summary>
    /// The work payload what needs to be done.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S1694:An abstract class should have both abstract and concrete methods", Justification = "This type does not have a clear abstract concept, this is just a data structure carrier.")]
    public abstract class WorkLoad : IWorkLoad
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        protected WorkLoad()
        {
        }
    }

    /// <summary>
    /// Thrown if something is wrong with the <see cref="WorkLoad"/>.
    /// </summary>
    [Serializable]
    public sealed class WorkLoadInvalidException : Exception
    {
        /// <summary>
        /// Gets the <see cref="WorkLoad"/> that is invalid.
        /// </summary>
        public WorkLoad WorkLoad { get; }

        /// <summary>
        /// Ctor.
        /// This uses the default exception message.
        /// </summary>
        /// <param name="workLoad">The invalid work load instance.</param>
        public WorkLoadInvalidException(WorkLoad workLoad)
            : this(workLoad, string.Empty)
        {
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="workLoad">The invalid work load instance.</param>
        /// <param name="message">The exception message.</param>
        public WorkLoadInvalidException(WorkLoad workLoad, string message)
            : base(message)
        {
            // The work load is kept as given, with no null check, so catch handlers must allow for
            // a null WorkLoad. The single-argument constructor passes an empty message rather than
            // null, so this message is an empty string, not the base exception's default text.
            WorkLoad = workLoad;
        }
    }
}
