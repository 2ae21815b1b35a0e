using System;

namespace Telmelia.BIM.Gdx.Diagnostics.Logging
{
    /// <summary>
    /// Static class of node log that holds a <see cref="LogRepository"/>.
    /// </summary>
    public static class NodeLog
    {
        /// <summary>
        /// Starts with the silent repository so Instance is never null, even before Initialize
        /// runs.
        /// </summary>
        static NodeLog()
        {
            Instance = new DefaultLogRepository();
        }

        /// <summary>
        /// Sets a log repository.
        /// </summary>
        /// <param name="logRepository">The new <see cref="LogRepository"/>.</param>
        public static void Initialize(LogRepository logRepository)
        {
            // Null is rejected so Instance keeps its non-null guarantee; a later call replaces the
            // repository for all callers.
            Instance = logRepository ?? throw new ArgumentNullException(nameof(logRepository));
        }

        /// <summary>
        /// Gets the current <see cref="LogRepository"/>.
        /// </summary>
        public static LogRepository Instance { get; private set; }
    }
}
