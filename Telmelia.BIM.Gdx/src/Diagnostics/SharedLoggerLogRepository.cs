/*
 * Forwards LogRepository calls to a shared Logger, prefixing each message with "GDX/" and the
 * level name. Every level is written at LoggerPriority.Normal, so the severity survives only in
 * the text prefix. Error and Fatal pass their exception to AddException after writing the message,
 * so the two entries appear in that order.
 */
using System;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Gdx.Diagnostics
{
    public sealed class SharedLoggerLogRepository : LogRepository
    {
        private readonly Logger _logger;

        public SharedLoggerLogRepository(Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override void Debug(string message)
        {
            // A null message throws instead of being logged, and every level applies the same
            // check.
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            _logger.AddMessage("GDX/Debug: " + message, LoggerPriority.Normal);
        }

        public override void Info(string message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            _logger.AddMessage("GDX/Info: " + message, LoggerPriority.Normal);
        }

        public override void Warning(string message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            _logger.AddMessage("GDX/Warning: " + message, LoggerPriority.Normal);
        }

        public override void Error(string message, Exception exception)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            // Error checks only the message, so whatever exception it receives, null included, is
            // passed to AddException unchecked.
            _logger.AddMessage("GDX/Error: " + message, LoggerPriority.Normal);
            _logger.AddException(exception);
        }

        public override void Fatal(string message, Exception exception)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            // Unlike Error, Fatal requires an exception and throws before writing anything if it
            // is missing.
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));

            _logger.AddMessage("GDX/Fatal: " + message, LoggerPriority.Normal);
            _logger.AddException(exception);
        }
    }
}
