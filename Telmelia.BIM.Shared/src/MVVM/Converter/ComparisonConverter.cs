using System;
using System.Globalization;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    /// <summary>
    /// Represents a value converter that is returning the binding value if the source value is the given number or not.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter"/>
    public sealed class ComparisonConverter : IValueConverter
    {
        /// <see cref="IValueConverter.Convert"/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two nulls count as equal, so a null source matches a null parameter and yields true.
            if (value == null && parameter == null)
            {
                return true;
            }

            bool? returnValue = value?.Equals(parameter);
            
            if (returnValue == null)
            {
                // A null source with a non-null parameter leaves the target unchanged instead of
                // forcing false.
                return Binding.DoNothing;
            }

            return returnValue.Value;
        }
        
        /// <see cref="IValueConverter.ConvertBack"/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a checked state writes the parameter back; unchecking leaves the source as it
            // is, which suits radio-button groups.
            bool? returnValue = value?.Equals(true);
            
            return returnValue != null && returnValue.Value ? parameter : Binding.DoNothing;
        }
    }
}
