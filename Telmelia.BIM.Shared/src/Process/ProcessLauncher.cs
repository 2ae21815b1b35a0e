/*
 * Runs one external executable at a time with no window and redirected output, and writes each
 * non-empty line from standard output or error to a Logger as a separate message. Launch starts
 * the process, WaitForExit blocks until it ends, and ProcessResult reads the exit code. Shutdown
 * or Dispose stops a running process and releases it. Both ProcessId and ProcessResult report 0
 * while no process is held.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Shared.Process
{
    public sealed class ProcessLauncher : IDisposable
    {
        private readonly Logger _logger;
        private System.Diagnostics.Process _process;

        public ProcessLauncher()
            : this(LoggerSingleton.Instance)
        {
        }

        public ProcessLauncher(Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public int ProcessId => _process?.Id ?? 0;

        /// <summary>
        /// ExitCode throws while the process is still running, and this reads 0 after Shutdown, so
        /// read it between WaitForExit and Shutdown.
        /// </summary>
        public int ProcessResult => _process?.ExitCode ?? 0;

        public bool Launch(string executable, ArgumentHelper argumentHelper)
        {
            if (executable == null) throw new ArgumentNullException(nameof(executable));
            if (!File.Exists(executable)) throw new FileNotFoundException(nameof(executable), executable);

            // A second call shuts down the existing process first, so the new executable and
            // arguments are applied.
            if (_process != null) Shutdown();

            // UseShellExecute must be false for standard output and error redirection to work.
            _process = new System.Diagnostics.Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = executable,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    Arguments = argumentHelper.AsParameterChain()
                }
            };

            // Handlers are attached before Start, and line reading begins only after a successful
            // Start, because the Begin calls need a running process.
            _process.OutputDataReceived += OnOutputDataReceived;
            _process.ErrorDataReceived += OnErrorDataReceived;

            // When Start reports false, _process stays set and no reading begins; a later Shutdown
            // still disposes it.
            if (!_process.Start()) return false;

            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();

            return true;
        }

        public bool WaitForExit()
        {
            if (_process == null) return false;

            _process.WaitForExit();
            return true;
        }

        public void Shutdown()
        {
            if (_process == null) return;

            // A process that has already exited skips cancelling and killing and is only disposed.
            if (_process.Id != 0 && !_process.HasExited)
            {
                _process.CancelOutputRead();
                _process.CancelErrorRead();

                _process.OutputDataReceived -= OnOutputDataReceived;
                _process.ErrorDataReceived -= OnErrorDataReceived;

                // CloseMainWindow returns false when there is no main window to ask, so a
                // windowless process is killed at once.
                if (!_process.CloseMainWindow())
                    _process.Kill();
            }

            _process.Dispose();
            _process = null;
        }

        public void Dispose()
        {
            Shutdown();
        }

        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!(sender is System.Diagnostics.Process process)) return;

            // Data is null at the end of the stream, so this check also skips that last callback
            // and blank lines.
            if (string.IsNullOrEmpty(e.Data)) return;

            _logger.AddMessage($"Received from process ({process.Id}) the following message:{Environment.NewLine}{e.Data}");
        }

        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!(sender is System.Diagnostics.Process process)) return;

            if (string.IsNullOrEmpty(e.Data)) return;

            _logger.AddMessage($"Received from process ({process.Id}) the following error:{Environment.NewLine}{e.Data}");
        }
    }
}
