/*
 * Forwards log calls to the shared Logger, putting a "GDX/<level>: " prefix before each message.
 * Error and Fatal write the message first and then pass the exception to AddException. Debug,
 * Info, Warning and Error reject a null message with ArgumentNullException before anything is
 * written.
 */
using System;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Gdx.Diagnostics.Logging
{
    public sealed class SharedLoggerLogRepository : LogRepository
    {
        private readonly Logger _logger;

        public SharedLoggerLogRepository(Logger logger)
        {
            // Requiring the logger here means no later call has to check it for null.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override void Debug(string message)
        {
            if(message == null) throw new ArgumentNullException(nameof(message));
            _logger.AddMessage("GDX/Debug: " + message);
        }

        public override void Info(string message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            _logger.AddMessage("GDX/Info: " + message);
        }

        public override void Warning(string message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            _logger.AddMessage("GDX/Warning: " + message);
        }

        public override void Error(string message, Exception exception)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            _logger.AddMessage("GDX/Error: " + message);
            _logger.AddException(exception);
        }

        /// <summary>
        /// Unlike the other levels, this one does not check the message for null. The message is
        /// written before the exception.
        /// </summary>
        public override void Fatal(string message, Exception exception)
        {
            // With no check, a null message concatenates as empty text, so only the prefix is
            // written.
            _logger.AddMessage("GDX/Fatal: " + message);
            _logger.AddException(exception);
        }
    }
}
