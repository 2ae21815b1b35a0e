/*
 * Shifts an integer between a zero-based source value and a one-based displayed value, so 0 shows
 * as 1 and an entered "1" goes back as 0.
 */
using System.Windows.Data;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Converter;

public sealed class TileToIdConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null)
            return Binding.DoNothing;

        // Null or non-integer input returns Binding.DoNothing, leaving the other side of the
        // binding unchanged.
        if (int.TryParse(value.ToString(), out var intValue))
            return intValue + 1;

        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null)
            return Binding.DoNothing;

        if (int.TryParse(value.ToString(), out var intValue))
            return intValue - 1;

        return Binding.DoNothing;
    }
}
