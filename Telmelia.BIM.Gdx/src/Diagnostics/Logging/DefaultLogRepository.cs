/*
 * A LogRepository that discards every message and exception; NodeLog installs it in its static
 * constructor, so logging calls do nothing until Initialize supplies another repository.
 */
using System;

namespace Telmelia.BIM.Gdx.Diagnostics.Logging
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
