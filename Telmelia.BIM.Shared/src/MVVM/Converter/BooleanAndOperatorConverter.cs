/*
 * Multi-binding converter that ANDs every bool among the bound values and ignores all other
 * entries; a parameter whose text is exactly "!" negates the result, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    public sealed class BooleanAndOperatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) {
                throw new ArgumentNullException(nameof(values));
            }

            // Starting from true means input with no bools gives true; e.g. [true, "x", false]
            // gives false, or true with "!".
            var result = values.Where(item => item is bool).OfType<bool>().Aggregate(true, (current, item) => current & item);
            return parameter?.ToString() == "!" ? !result : result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
