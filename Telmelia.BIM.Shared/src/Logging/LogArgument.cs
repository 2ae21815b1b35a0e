using System;

namespace Telmelia.BIM.Shared.Logging
{
    /// <summary>
    /// The base class to supply a <see cref="Logger"/> to the subscribed <see cref="IObserver{T}"/>.
    /// </summary>
    public abstract class LogArgument
    {
        /// <summary>
        /// The logger that raised the notification.
        /// </summary>
        public Logger Logger { get; }

        protected LogArgument(Logger logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
    }
}
