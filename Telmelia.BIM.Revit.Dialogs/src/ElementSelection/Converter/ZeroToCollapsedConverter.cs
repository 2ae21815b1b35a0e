/*
 * Collapses an element when the value's text parses as the integer zero and shows it for anything
 * else: 0 and "0" give Collapsed, while 3, "abc" and "2.5" give Visible. A null value throws, and
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Converter;
public sealed class ZeroToCollapsedConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is null)
        {
            throw new ArgumentNullException(paramName: nameof(value));
        }

        int number;
        // Parsing goes through ToString, so a double 0.0 also reads as zero and collapses.
        if (int.TryParse(s: value.ToString(), result: out number))
        {
            return number == 0
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        return Visibility.Visible;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
