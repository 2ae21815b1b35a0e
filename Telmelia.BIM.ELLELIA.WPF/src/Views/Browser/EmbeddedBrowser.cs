/*
 * Implements the OIDC client's browser by hosting a WebView2 sign-in window on its own STA thread,
 * which runs a private dispatcher loop. InvokeAsync starts that thread and then waits on a
 * semaphore. The window's Closing handler releases it, and so does the exception path. The
 * NavigationStarting handler turns the redirect to the end URL into a success result and closes
 * the window. Closing the window without that redirect yields a user-cancel result. The shared
 * result variable is read after the thread is joined.
 */
using IdentityModel.OidcClient.Browser;
using Microsoft.Web.WebView2.Core;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Browser;

public sealed class EmbeddedBrowser : IBrowser
{
    private readonly TranslatedText _translatedText;

    private EmbeddedBrowser(TranslatedText translatedText)
    {
        _translatedText = translatedText ?? throw new ArgumentNullException(nameof(translatedText));
    }

    public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
    {
        if (options == null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        // Starts at zero, so the awaiting caller stays blocked until the window closes or the
        // dispatcher loop fails.
        var loginCompletedSemaphore = new SemaphoreSlim(0, 1);
        BrowserResult result = null;

        // A WPF window needs an STA thread with its own dispatcher, so the sign-in window runs on
        // a dedicated thread and not on the caller's.
        var thread = new Thread
            (
                () =>
                {
                    var signinWindow = new EmbeddedBrowserView
                    {
                        Title = _translatedText.Text,
                    };

                    // Closing releases the waiter, disposes the WebView and shuts down this
                    // thread's dispatcher, so Dispatcher.Run returns and the thread can end.
                    signinWindow.Closing += (s, e) =>
                    {
                        loginCompletedSemaphore.Release();
                        signinWindow.WebView.Dispose();
                        signinWindow.Dispatcher.InvokeShutdown();
                    };

                    signinWindow.WebView.NavigationStarting += (s, e) =>
                    {
                        // Navigations whose absolute URI does not begin with EndUrl proceed
                        // normally.
                        if (!new Uri(e.Uri).AbsoluteUri.StartsWith(options.EndUrl))
                        {
                            return;
                        }

                        // Cancelling stops the browser from loading the redirect target; the full
                        // redirect URL, which carries the authorization response, becomes the
                        // result.
                        e.Cancel = true;
                        result = new BrowserResult
                        {
                            ResultType = BrowserResultType.Success,
                            Response = new Uri(e.Uri).AbsoluteUri,
                        };

                        signinWindow.Close();
                    };

                    // CoreWebView2 exists only after EnsureCoreWebView2Async, so the settings and
                    // the first navigation wait for Loaded. Cookies are deleted before StartUrl is
                    // opened, so earlier session cookies are not reused.
                    signinWindow.WebView.Loaded += async (sender, e) =>
                    {
                        await signinWindow.WebView.EnsureCoreWebView2Async();
                        signinWindow.WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                        signinWindow.WebView.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                        signinWindow.WebView.CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
                        signinWindow.WebView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                        signinWindow.WebView.CoreWebView2.CookieManager.DeleteAllCookies();
                        signinWindow.WebView.CoreWebView2.Navigate(options.StartUrl);
                    };

                    // In hidden mode the window is still shown once and then hidden, so it goes
                    // through Show without staying visible.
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
                        // Cancelling the token closes the window on its own dispatcher, which runs
                        // the Closing handler.
                        using (cancellationToken.Register(() => signinWindow.Dispatcher.BeginInvoke(new Action(signinWindow.Close))))
                        {
                            Dispatcher.Run();
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure in the dispatcher loop is logged and reported as UnknownError.
                        // The semaphore is released here because Closing may not have run.
                        LogEntry logEntry = LoggerSingleton.Instance.AddException(exception);

                        result = new()
                        {
                            ResultType = BrowserResultType.UnknownError,
                            Error = logEntry.Message,
                        };

                        loginCompletedSemaphore.Release();
                    }
                }
            );

        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // After the wait, Join makes sure the thread has finished before result is read.
        await loginCompletedSemaphore.WaitAsync(cancellationToken);
        thread.Join();

        // A null result means the window closed without reaching the end URL.
        return result
            ?? new BrowserResult
            {
                ResultType = BrowserResultType.UserCancel,
            };
    }

    /// <summary>
    /// Creates the login browser instance.
    /// </summary>
    /// <returns>Returns the login browser instance within <see cref="IBrowser"/>.</returns>
    public static IBrowser CreateLoginBrowser()
    {
        return new EmbeddedBrowser(new TranslatedText(() => GlobalTranslation.Instance.Tx("Login", 900, 918)));
    }
}
