/*
 * Abstract base defining the five log levels; Error and Fatal also take an exception.
 */
using System;
using System.Diagnostics;

namespace Telmelia.BIM.Gdx.Diagnostics.Logging
{
    public abstract class LogRepository
    {
        public abstract void Debug(string message);

        public abstract void Info(string message);

        public abstract void Warning(string message);

        public abstract void Error(string message, Exception exception);

        public abstract void Fatal(string message, Exception exception);

        /// <summary>
        /// Because of Conditional, calls to this method are dropped unless the calling code is
        /// compiled with DEBUG defined.
        /// </summary>
        [Conditional(ConditionalValues.DebugFlag)]
        public void DebugConditional(string message)
        {
            Debug(message);
        }
    }
}
