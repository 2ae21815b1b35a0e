/*
 * Opens web addresses through the system shell, checks whether an address answers, and supplies
 * translated texts for reporting an invalid address. TryOpenUrl starts nothing for addresses that
 * are not absolute http or https, and CheckUrlAvailability turns timeouts and network errors into
 * false.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Telmelia.BIM.Shared.Logging;

using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class UrlController
    {
        public static bool TryOpenUrl(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }
            
            // Relative or malformed addresses, and other schemes such as file or mailto, return
            // false instead of throwing.
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // UseShellExecute must be true for a URL to open in its associated program.
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.ToString()) {UseShellExecute = true});
                if (process != null) process.Exited += (sender, args) => process.Dispose();
                return true;
            }
            
            return false;
        }
        
        public static string InvalidUrlText => GlobalTranslation.Instance.Tx("Die angegebene URL ist nicht gültig: ", 900, 757);
        
        public static string InvalidUrlCaptionText => GlobalTranslation.Instance.Tx("Fehlerhafte URL", 900, 758);
        
        public static async Task<bool> CheckUrlAvailability(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }
            
            try
            {
                using HttpClient httpClient = new HttpClient();
                
                // After five seconds the request is cancelled, which surfaces as
                // TaskCanceledException and yields false; only a 200 status counts as available.
                httpClient.Timeout = new TimeSpan(0, 0, 5);
                
                HttpResponseMessage response = await httpClient.GetAsync(url).ConfigureAwait(false);
                return response.StatusCode == System.Net.HttpStatusCode.OK;
            }
            catch (TaskCanceledException)
            {
            }
            catch (HttpRequestException)
            {
            }
            catch (Exception e)
            {
                // Any other failure, such as an address HttpClient cannot use, is logged and
                // passed on to the caller.
                LoggerSingleton.Instance.AddException(e);
                throw;
            }
            
            return false;
        }
    }
}
