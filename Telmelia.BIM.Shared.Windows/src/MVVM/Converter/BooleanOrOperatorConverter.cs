using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Converter
{
    /// <summary>
    ///     Represents the multi boolean OR value converter.
    /// </summary>
    public sealed class BooleanOrOperatorConverter : IMultiValueConverter
    {
        /// <summary>
        ///     Converts accordingly.
        /// </summary>
        /// <param name="values"> The values. </param>
        /// <param name="targetType"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> The accordingly converted value. </returns>
        public Object Convert ( Object [ ] values , Type targetType , Object parameter , CultureInfo culture )
        {
            // If the values is not specified, throw an exception.
            if ( values == null )
            {
                // A null array throws here rather than being skipped quietly.
                throw new ArgumentNullException ( "values" );
            }

            // Evaluate each value as a true boolean value.
            Boolean result = values.Where ( item => item is Boolean )
                                   .OfType < Boolean > ( )
                                   .Aggregate ( false , ( current , item ) => current || item );

            // If the values have to be negotiated, return the not operator result.
            if ( ( parameter != null ? parameter.ToString ( ) : null ) == "!" )
            {
                // Only "!" inverts the result. Non-boolean values are skipped, so having no
                // booleans gives false, or true when inverted.
                return ! result;
            }

            // Return the accordingly boolean result.
            return result;
        }

        /// <summary>
        ///     Stemming from IMultiValueConverter, this method is not implemented.
        /// </summary>
        /// <param name="value"> The value. </param>
        /// <param name="targetTypes"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> Nothing. </returns>
        public Object [ ] ConvertBack ( Object value , Type [ ] targetTypes , Object parameter , CultureInfo culture )
        {
            throw new NotImplementedException ( );
        }
    }
}
