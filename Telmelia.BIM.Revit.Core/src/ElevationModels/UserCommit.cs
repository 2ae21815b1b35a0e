using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    /// <summary>
    /// Contains information regarding a commit of a user.
    /// </summary>
    public sealed class UserCommit
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="userName">The user that commits.</param>
        /// <param name="timeStamp">The timestamp of the commit.</param>
        public UserCommit(string userName, DateTime timeStamp)
        {
            // A null user name is rejected here, but an empty one is accepted.
            UserName = userName ?? throw new ArgumentNullException(nameof(userName));
            // The timestamp is stored exactly as passed, so its DateTimeKind is whatever the
            // caller supplied.
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// Gets the user name, which has commited the changes.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Gets the timestamp of the commit.
        /// </summary>
        public DateTime TimeStamp { get; }
    }
}
