/*
 * Static URL helpers: opening a web link with the system's default handler, two translated texts
 * for an invalid link, and a reachability probe that reports true only for an HTTP 200 within five
 * seconds.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.Account
{
    public static class UrlController
    {
        /// <summary>
        /// Returns false without starting anything unless url is an absolute http or https URI, so
        /// a value without a scheme or a file path is rejected; true means a shell start was
        /// attempted, even when Process.Start returned null.
        /// </summary>
        public static bool TryOpenUrl(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }

            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // UseShellExecute hands the URL to the shell, which opens it with the registered
                // default handler.
                var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.ToString()) { UseShellExecute = true });
                if (process != null)
                {
                    process.Exited += (sender, args) =>
                    {
                        process.Dispose();
                    };
                }

                return true;
            }

            return false;
        }

        public static string InvalidUrlText =>
           GlobalTranslation.Instance.Tx("Die angegebene URL ist nicht gültig: ", 900, 757);

        public static string InvalidUrlCaptionText =>
            GlobalTranslation.Instance.Tx("Fehlerhafte URL", 900, 758);

        /// <summary>
        /// Timeouts and transport errors count as unreachable and yield false, and any other
        /// exception is logged and rethrown. A server that answers with anything but 200, such as
        /// 404 or 500, also yields false.
        /// </summary>
        public static async Task<bool> CheckUrlAvailability(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }

            try
            {
                using (var httpClient = new HttpClient())
                {
                    // After five seconds GetAsync is cancelled, and the TaskCanceledException
                    // handler below turns that into false.
                    httpClient.Timeout = new TimeSpan(0, 0, 5);

                    var response = await httpClient
                        .GetAsync(url)
                        .ConfigureAwait(false);

                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (TaskCanceledException)
            {
                // do nothing. Situation for example when no connection is available.
            }
            catch (HttpRequestException)
            {
                // do nothing. Situation for example when no connection is available.
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddException(e);
                throw;
            }

            return false;
        }
    }
}
