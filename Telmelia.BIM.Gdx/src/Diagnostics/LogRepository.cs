/*
 * Abstract logging sink with five severity levels; DebugConditional forwards to Debug, but only
 * from code compiled with DEBUG defined.
 */
using System;
using System.Diagnostics;

namespace Telmelia.BIM.Gdx.Diagnostics
{
    public abstract class LogRepository
    {
        public abstract void Debug(string message);
        public abstract void Info(string message);
        public abstract void Warning(string message);
        public abstract void Error(string message, Exception exception);
        public abstract void Fatal(string message, Exception exception);

        /// <summary>
        /// With the Conditional attribute, calls to this method, including evaluation of their
        /// arguments, are removed from callers compiled without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public void DebugConditional(string message) => Debug(message);
    }
}
