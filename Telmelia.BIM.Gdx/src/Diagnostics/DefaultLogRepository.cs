/*
 * Implements every LogRepository method as a no-op, so all messages and exceptions passed to it
 * are discarded; NodeLog uses it until Initialize replaces it.
 */
using System;

namespace Telmelia.BIM.Gdx.Diagnostics
{
    public sealed class DefaultLogRepository : LogRepository
    {
        public override void Debug(string message)
        {
        }

        public override void Info(string message)
        {
        }

        public override void Warning(string message)
        {
        }

        public override void Error(string message, Exception exception)
        {
        }

        public override void Fatal(string message, Exception exception)
        {
        }
    }
}
