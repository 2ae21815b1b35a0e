/*
 * Holds the checked startup values and runs the Windows Forms message loop around a
 * TrayIconApplication, with a last-chance handler for exceptions that escape. Any exception that
 * reaches that handler is logged, shown in an ErrorDialog, and then ends the process.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Server.Dialogs;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Server
{
    public sealed class ServiceProcessHandler
    {
        private readonly ServiceAddress _serviceAddress;
        private readonly Process _mainProcess;
        private readonly ApiVersion _apiVersion;
        private readonly string _apiPath;

        public ServiceProcessHandler(Process mainProcess, ServiceAddress serviceAddress, string apiPath, ApiVersion apiVersion)
        {
            // An empty path is rejected as well as a null one, in both cases with
            // ArgumentException rather than ArgumentNullException.
            if(String.IsNullOrEmpty(apiPath))
            {
                throw new ArgumentException("apiPath");
            }
            _mainProcess = mainProcess ?? throw new ArgumentNullException("mainProcess");
            _serviceAddress = serviceAddress ?? throw new ArgumentNullException("serviceAddress");
            _apiPath = apiPath;
            _apiVersion = apiVersion;
        }

        public void StartService()
        {
            // These Application settings must come before the first window is created. With
            // CatchException, exceptions thrown on the UI thread go to
            // Application.ThreadException, so OnUnhandledException receives only exceptions from
            // other threads.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the context calls ExitThread.
            Application.Run(new TrayIconApplication(_serviceAddress, _apiPath, _mainProcess, _apiVersion));
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            LoggerSingleton.Instance.AddCaller();

            // ExceptionObject need not be an Exception. In that case no dialog appears, but the
            // process is still killed.
            if(unhandledExceptionEventArgs.ExceptionObject is Exception exception)
            {
                LoggerSingleton.Instance.AddException(exception);
                string errorDialogText = TranslationSingleton.Instance.Tx("Ein Fehler ist aufgetreten und die Verbindung wird abgebrochen.");
                new ErrorDialog(exception, errorDialogText).ShowDialog();
            }

            try
            {
                Process.GetCurrentProcess().Kill();
            }
            catch(Exception e)
            {
                LoggerSingleton.Instance.AddMessage("Exception while killing the host process for '" + _apiPath + "'.");
                LoggerSingleton.Instance.AddException(e);
            }
        }
    }
}
