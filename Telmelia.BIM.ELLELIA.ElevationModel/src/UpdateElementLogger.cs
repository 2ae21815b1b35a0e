/*
 * Collects element updates from an observable and writes them to a Logger as one message per
 * batch. OnNext appends each update as a new line in a shared buffer. OnCompleted logs the buffer
 * with a fixed prefix and empties it, while OnError passes the exception straight to the logger
 * without touching the buffer.
 */
using Telmelia.BIM.Shared.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Telmelia.BIM.ELLELIA.ElevationModel
{
    /// <summary>
    /// <see cref="IObserver{T}"/> implementation to log <see cref="UpdateElement{T}"/> items to a <see cref="Logger"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class UpdateElementLogger<T> : IObserver<UpdateElement<T>>
        where T : class
    {
        private readonly Logger _logger;

        /// <summary>
        /// The parameterless form logs to LoggerSingleton.Instance.
        /// </summary>
        public UpdateElementLogger()
            : this(LoggerSingleton.Instance)
        {
        }

        public UpdateElementLogger(Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        private readonly StringBuilder _logBuilder = new StringBuilder();

        /// <inheritdoc />
        public void OnNext(UpdateElement<T>? value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            _logBuilder.Append($"{Environment.NewLine} - {value}");
        }

        /// <inheritdoc />
        public void OnError(Exception? error)
        {
            if (error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }

            _logger.AddException(error);
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
            // An empty buffer logs nothing, so a completion with no updates since the last one
            // stays silent.
            if (_logBuilder.Length == 0)
            {
                return;
            }

            string infoMessage = $"{"UpdateElementLogger"}{_logBuilder}";
            _logger.AddMessage(infoMessage);
            // Clearing here starts a fresh batch for the next OnNext calls.
            _logBuilder.Clear();
        }
    }
}
