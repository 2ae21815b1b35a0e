/*
 * Shared background brushes, built once from hex strings. View models that reference them share
 * the same Brush instances.
 */
using System.Windows.Media;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public static class ColorDefaults
    {
        public static Brush DefaultBackgroundColor { get; } =
            new SolidColorBrush(Colors.Transparent);

        public static Brush ValidBackgroundColor { get; } =
            new SolidColorBrush(FromHex("#5CC69B"));

        public static Brush WarningBackgroundColor { get; } =
            new SolidColorBrush(FromHex("#FCF7B6"));

        public static Brush ErrorBackgroundColor { get; } =
            new SolidColorBrush(FromHex("#F8D4D4"));

        private static Color FromHex(string hex)
        {
            // If ConvertFromString returns null, Colors.Red is used instead. A null input is
            // passed on as an empty string.
            return (Color)(ColorConverter.ConvertFromString(hex ?? string.Empty) ?? Colors.Red);
        }
    }
}
