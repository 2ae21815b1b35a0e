/*
 * Holds the process-wide LogRepository; it starts as the no-op DefaultLogRepository, and
 * Initialize swaps in another one but rejects null, so Instance is never null.
 */
using System;

namespace Telmelia.BIM.Gdx.Diagnostics
{
    public static class NodeLog
    {
        static NodeLog()
        {
            Instance = new DefaultLogRepository();
        }

        public static void Initialize(LogRepository logRepository)
        {
            Instance = logRepository ?? throw new ArgumentNullException(nameof(logRepository));
        }

        public static LogRepository Instance { get; private set; }
    }
}
