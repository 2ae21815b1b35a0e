// Replacement for netDxf's FontStyle (not the real netDxf library): the style of a TrueType font.
using System;

namespace netDxf.Tables
{
    [Flags]
    public enum FontStyle
    {
        Regular = 0,
    }
}
