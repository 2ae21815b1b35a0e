/*
 * Multi-binding converter that ORs every bool among the bound values and skips non-bool entries; a
 * parameter whose text is exactly "!" negates the result, and ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    public sealed class BooleanOrOperatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) {
                throw new ArgumentNullException(nameof(values));
            }

            // The false seed makes input without any bool give false; e.g. [false, null, true]
            // gives true, or false with "!".
            var result = values.Where(item => item is bool).OfType<bool>().Aggregate(false, (current, item) => current | item);
            return parameter?.ToString() == "!" ? !result : result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
