// Replacement for netDxf's TextStyle (not the real netDxf library): a STYLE table record of a TrueType font.
using System;

namespace netDxf.Tables
{
    public sealed class TextStyle
    {
        /// <summary>
        /// A text style named after the font family, using that TrueType font (the font style is not written).
        /// </summary>
        public TextStyle(string fontFamily, FontStyle fontStyle)
        {
            if (string.IsNullOrEmpty(fontFamily))
                throw new ArgumentNullException(nameof(fontFamily));
            Name = fontFamily;
            FontFamilyName = fontFamily;
        }

        public string Name { get; }

        public string FontFamilyName { get; }

        /// <summary>The font file a reader looks for, e.g. "arial.ttf" for the family Arial.</summary>
        public string FontFile => FontFamilyName.Replace(" ", string.Empty).ToLowerInvariant() + ".ttf";

        public static TextStyle Default => new TextStyle("Standard", FontStyle.Regular);
    }
}
