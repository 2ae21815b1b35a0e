/*
 * One-way converter that yields true when the bound value is null or its ToString() text is empty.
 * For example, null or "" give true, while 0 gives false because "0" is not empty. ConvertBack
 * returns Binding.DoNothing, so the source is left untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telmelia.BIM.Revit.Dialogs.Settings.Converter
{
    public sealed class IsNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
