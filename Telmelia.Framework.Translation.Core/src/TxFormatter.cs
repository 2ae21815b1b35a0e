/*
 * Fills a template by replacing each #n with the n-th argument, counting from 1, formatted through
 * the given provider.
 */
using System;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Text;

namespace Telmelia.Framework.Translation.Core
{
    public static class TxFormatter
    {
        public static string Format(
            string template,
            IFormatProvider formatProvider,
            params object[] arguments)
        {
            var sb = new StringBuilder(template.Length);
            for (int i = 0; i < template.Length; i++)
            {
                // A '#' with no digits after it is written as it stands.
                if (template[i] == '#')
                {
                    var argIndexText = GetNumberText(template, i + 1);
                    if (argIndexText.Length > 0)
                    {
                        i += argIndexText.Length;
                        // Placeholders are one-based, so #1 takes arguments[0]; #0 or a number
                        // above the argument count is written back literally, and "#12" with one
                        // argument stays "#12". A digit run too long for int makes int.Parse throw
                        // OverflowException.
                        var index = int.Parse(argIndexText, CultureInfo.InvariantCulture) - 1;
                        if (index < 0 || index >= arguments.Length)
                        {
                            sb.Append('#').Append(argIndexText);
                            continue;
                        }
                        var arg = arguments[index];
                        if (arg == null)
                        {
                            throw new ArgumentNullException(nameof(arguments), "Cannot use null as a tx formatting parameter.");
                        }
                        // Formatting through FormattableString applies formatProvider, so 1.5
                        // under a German culture becomes 1,5.
                        FormattableString replacement = $"{arg}";
                        sb.Append(replacement.ToString(formatProvider));
                    }
                    else
                    {
                        sb.Append('#');
                    }
                }
                else
                {
                    sb.Append(template[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the longest run of ASCII digits starting at start, or an empty string when no
        /// digit follows.
        /// </summary>
        private static string GetNumberText(string textSpan, int start)
        {
            var end = start;
            for (; end < textSpan.Length && IsNumberChar(textSpan[end]); end++) ;
            return textSpan.Substring(start, end - start);
        }
        private static bool IsNumberChar(char @char) => '0' <= @char && @char <= '9';
    }
}
