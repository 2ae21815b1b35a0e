using IdentityModel.OidcClient.Browser;
using Telmelia.BIM.Shared.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class LoginView : IBrowser
    {
        /// <summary>
        /// Runs the whole sign-in on a dedicated STA thread and waits for it without blocking the
        /// caller.
        /// </summary>
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            //Very important to keep in mind here that since we are using Windows, the thread that opens the signin window must be an STA thread.
            //It is generally encouraged to write your application to use async/await, but in this case since we need the threads windows message queue, we cannot let the
            //signin window opening thread be anything other than an STA thread.
            SemaphoreSlim loginCompletedSemaphore = new SemaphoreSlim(0, 1);
            // Written on the window thread and read here only after Join, so the final value is
            // visible.
            BrowserResult browserResult = null;
            var thread = new Thread(() =>
            {
                EmbeddedBrowserViewModel embeddedBrowserViewModel = new EmbeddedBrowserViewModel();
                var signinWindow = new EmbeddedBrowserView() { DataContext = embeddedBrowserViewModel };

                signinWindow.Closing += (s, e) =>
                {
                    //release the main thread if the window closes for any reason.
                    loginCompletedSemaphore.Release();
                    signinWindow.WebView.Dispose();
                    signinWindow.Dispatcher.InvokeShutdown();
                };

                signinWindow.WebView.NavigationStarting += (s, e) =>
                {
                    // Prefix match, so any query string or fragment after EndUrl still counts as
                    // the return address.
                    if (new Uri(e.Uri).AbsoluteUri.StartsWith(options.EndUrl))
                    {
                        // Cancelling keeps the browser from loading the redirect target, which is
                        // usually not a served page.
                        e.Cancel = true;
                        browserResult = new BrowserResult()
                        {
                            ResultType = BrowserResultType.Success,
                            Response = new Uri(e.Uri).AbsoluteUri
                        };
                        // Closing raises Closing, which releases the semaphore and ends the
                        // dispatcher loop.
                        signinWindow.Close();
                    }
                };

                signinWindow.WebView.Loaded += async (sender, e) =>
                {
                    // CoreWebView2 is null until this completes, so settings and navigation must
                    // follow it.
                    await signinWindow.WebView.EnsureCoreWebView2Async();
                    signinWindow.WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    signinWindow.WebView.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                    signinWindow.WebView.CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
                    signinWindow.WebView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    // Clearing cookies forces a fresh login instead of reusing a previous session.
                    signinWindow.WebView.CoreWebView2.CookieManager.DeleteAllCookies();
                    signinWindow.WebView.CoreWebView2.Navigate(options.StartUrl);
                };

                if (options.DisplayMode == DisplayMode.Hidden)
                {
                    signinWindow.WindowStyle = WindowStyle.None;
                    signinWindow.ShowInTaskbar = false;
                    signinWindow.ShowActivated = false;
                    signinWindow.Visibility = Visibility.Hidden;
                }

                signinWindow.Show();

                if (options.DisplayMode == DisplayMode.Hidden)
                {
                    signinWindow.Hide();
                }

                try
                {
                    // Blocks this thread pumping messages until InvokeShutdown in the Closing
                    // handler.
                    using (cancellationToken.Register(() => signinWindow.Dispatcher.BeginInvoke(new Action(signinWindow.Close))))
                    {
                        Dispatcher.Run();
                    }
                }
                catch (Exception exception)
                {
                    LogEntry logEntry = LoggerSingleton.Instance.AddException(exception);
                    browserResult = new BrowserResult() { ResultType = BrowserResultType.UnknownError, Error = logEntry.Message };
                    //try to release the main thread so that the application doesn't block shutdown.
                    loginCompletedSemaphore.Release();
                }
            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // If the token is cancelled this throws before Join; the window thread then closes its
            // window and ends on its own.
            await loginCompletedSemaphore.WaitAsync(cancellationToken);
            thread.Join();

            // A null result means the window closed before reaching EndUrl, which is reported as a
            // user cancel.
            return browserResult ?? new BrowserResult() { ResultType = BrowserResultType.UserCancel };
        }
    }
}
