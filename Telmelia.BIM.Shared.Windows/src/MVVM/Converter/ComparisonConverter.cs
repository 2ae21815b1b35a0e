using System;
using System.Globalization;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Converter
{
    /// <summary>
    ///     Represents the comparison value converter.
    /// </summary>
    public sealed class ComparisonConverter : IValueConverter
    {
        /// <summary>
        ///     Converts value into a target type value.
        /// </summary>
        /// <param name="value"> The value to be converted. </param>
        /// <param name="targetType"> The type to which to convert the value. </param>
        /// <param name="parameter"> The converter parameter to use. </param>
        /// <param name="culture"> The culture to use in the converter. </param>
        /// <returns> The converted value. </returns>
        public object Convert ( object value , Type targetType , object parameter , CultureInfo culture )
        {
            // If there is neither a parameter nor a value, return true.
            if ( ( value == null ) && ( parameter == null ) )
            {
                // Two nulls count as equal, so this returns true.
                return true;
            }

            // Evaluate the return result.
            bool? evaluation = value?.Equals ( parameter );

            // If there is no evaluation, do nothing.
            if ( evaluation == null )
            {
                // A null value with a non-null parameter gives no evaluation, so the target keeps
                // its current value.
                return Binding.DoNothing;
            }

            // Return the accordingly evaluation.
            return ( bool )evaluation;
        }

        /// <summary>
        ///     Converts back a target value into value.
        /// </summary>
        /// <param name="value"> The value that is produced by the binding target. </param>
        /// <param name="targetType"> The type to which to convert the value. </param>
        /// <param name="parameter"> The converter parameter to use. </param>
        /// <param name="culture"> The culture to use in the converter. </param>
        /// <returns> The converted value. </returns>
        public object ConvertBack ( object value , Type targetType , object parameter , CultureInfo culture )
        {
            // If the value is not true, return DoNothing to not update the binding source.
            if ( value?.Equals ( true ) != true )
            {
                // Only a checked, i.e. true, target writes back; unchecking leaves the source
                // alone, which suits radio-button groups bound to one value.
                return Binding.DoNothing;
            }

            // Return the parameter as the binding source value.
            return parameter;
        }
    }
}
