using System.Threading;
using System.Windows.Interop;
using System.Windows.Threading;
using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.Views;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.Dialogs.ProgressIndicator.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator;

/// <summary>
/// Owns the dedicated thread that runs the progress window's dispatcher, and ends that thread when
/// disposed.
/// </summary>
public sealed class ProgressThread : IDisposable
{
    private Thread? _progressThread;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProgressThread" /> class and verifies that the given
    ///     <paramref name="progressHandler" /> and <paramref name="progressThread" /> are not null.
    /// </summary>
    /// <param name="progressHandler">
    ///     The <see cref="ProgressHandler" /> associated to the given
    ///     <paramref name="progressThread" />.
    /// </param>
    /// <param name="progressThread">
    ///     The <see cref="Thread" /> for this progress.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when <paramref name="progressHandler" /> or
    ///     <paramref name="progressThread" /> are <b>null</b>.
    /// </exception>
    public ProgressThread(ProgressHandler progressHandler, Thread progressThread)
    {
        Progress = progressHandler ?? throw new ArgumentNullException(nameof(progressHandler));
        _progressThread = progressThread ?? throw new ArgumentNullException(nameof(progressThread));
    }

    /// <summary>
    ///     Gets the <see cref="ProgressHandler" /> for this progress
    ///     to call progress relevant methods from like
    ///     the <see cref="ProgressHandler.Show" />,
    ///     <see cref="ProgressHandler.Hide" /> or <see cref="ProgressHandler.TextTitle" /> methods
    ///     based on this <see cref="ProgressThread" />.
    /// </summary>
    public ProgressHandler Progress { get; }

    /// <summary>
    ///     If the <see cref="_progressThread" /> exists it will try to get the actual <see cref="_progressThread" />
    ///     <see cref="Thread" /> and call the <see cref="Dispatcher.InvokeShutdown" /> method and sets the
    ///     <see cref="_progressThread" /> to null.
    /// </summary>
    public void Dispose()
    {
        if (_progressThread is null)
        {
            return;
        }

        // Dispatcher.FromThread returns null if no dispatcher was ever created on the thread.
        // InvokeShutdown makes Dispatcher.Run return, which lets the thread finish.
        if (_progressThread.IsAlive)
        {
            System.Windows.Threading.Dispatcher? dispatcher = System.Windows.Threading.Dispatcher.FromThread(_progressThread);
            dispatcher?.InvokeShutdown();
        }

        // Clearing the field makes any later Dispose call do nothing.
        _progressThread = null;
    }

    /// <summary>
    /// Blocks until the window exists on its new thread, then returns the handler that drives it.
    /// </summary>
    public static ProgressThread CreateProgressThreadView(IntPtr owner)
    {
        AutoResetEvent are = new AutoResetEvent(false);

        ProgressIndicatorViewModel? progressIndicatorViewModel = null;

        ProgressIndicatorView? progressIndicatorView = null;

        Thread progressThread = new Thread(() =>
        {
            progressIndicatorViewModel = new ProgressIndicatorViewModel();

            progressIndicatorView = new ProgressIndicatorView
            {
                DataContext = progressIndicatorViewModel
            };

            // The owner handle is set before the window handle is created so that CenterOwner
            // placement can use it.
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(progressIndicatorView)
            {
                Owner = owner
            };

            windowInteropHelper.EnsureHandle();
            // Signals only after both objects are assigned and the handle exists. The
            // null-forgiving reads below depend on this order.
            are.Set();
            try
            {
                // Runs the message loop until InvokeShutdown is called.
                Dispatcher.Run();
            }
            catch (Exception ex)
            {
                // Locks the shared logger because this thread can log while other threads use it.
                lock (LoggerSingleton.Instance)
                {
                    LoggerSingleton.Instance.AddException(ex);
                }

                if (ex is not ThreadAbortException)
                {
                    throw;
                }
            }
        });
        // WPF windows need an STA thread. Background status keeps the window from holding the
        // process open.
        progressThread.SetApartmentState(System.Threading.ApartmentState.STA);
        progressThread.IsBackground = true;
        progressThread.Start();
        are.WaitOne();
        return new ProgressThread(new ProgressHandler(progressIndicatorView!, progressIndicatorViewModel!), progressThread);
    }
}
