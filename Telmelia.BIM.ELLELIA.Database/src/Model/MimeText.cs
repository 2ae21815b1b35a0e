/*
 * Keeps a text both as its original string and in a MIME form. Neither form may be null.
 */
using System.Text;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class MimeText
{
    public MimeText(string original, string mime)
    {
        Original = original ?? throw new ArgumentNullException(nameof(original));
        Mime = mime ?? throw new ArgumentNullException(nameof(mime));
    }

    public string Original { get; }
    public string Mime { get; }

    public static string DecodeMime1250(string mimeText)
    {
        if (mimeText == null)
        {
            throw new ArgumentNullException(nameof(mimeText));
        }

        // The input must be Base64, and invalid input throws FormatException. The decoded bytes
        // are read as Windows-1250 text.
        byte[] bytes = Convert.FromBase64String(mimeText);
        return Encoding.GetEncoding("windows-1250").GetString(bytes);
    }
}
