// Stand-in for DevExpress WPF (not the real library): the resource key of one palette brush of a theme
// (e.g. "Window.Background" of "Win11Light"). Two keys with the same resource key and theme name are equal,
// so a key built in code finds the brush that ApplicationThemeHelper put into the application's resources.
using System;
using System.Reflection;
using System.Windows;

namespace DevExpress.Xpf.Utils.Themes
{
    public class PaletteBrushThemeKeyExtension : ResourceKey
    {
        public string ResourceKey { get; set; }

        public string ThemeName { get; set; }

        public override Assembly Assembly => typeof(PaletteBrushThemeKeyExtension).Assembly;

        public override bool Equals(object obj)
        {
            return obj is PaletteBrushThemeKeyExtension other
                && string.Equals(ResourceKey, other.ResourceKey, StringComparison.Ordinal)
                && string.Equals(ThemeName, other.ThemeName, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return ((ResourceKey?.GetHashCode() ?? 0) * 397) ^ (ThemeName?.GetHashCode() ?? 0);
        }
    }
}
