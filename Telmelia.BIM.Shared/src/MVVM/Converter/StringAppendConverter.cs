using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    /// <summary>
    /// Represents a string value converter for appending a bunch of strings using a separator.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter"/>
    public sealed class StringAppendConverter : IMultiValueConverter
    {
        /// <see cref="IMultiValueConverter.Convert"/>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Without a parameter the items are joined with no separator.
            string separator = string.Empty;
            
            if (parameter != null)
            {
                separator = parameter.ToString();
            }

            // Null and empty items are skipped, and the separator stands only between kept items,
            // e.g. "a","","b" with "," gives "a,b".
            return string.Join(separator, values.Select(item => item?.ToString()).Where(item => !string.IsNullOrEmpty(item)));
        }
        
        /// <see cref="IMultiValueConverter.ConvertBack"/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The joined string cannot be split back into its items.
            throw new NotSupportedException();
        }
    }
}
