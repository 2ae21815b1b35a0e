using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Converter
{
    /// <summary>
    ///     Represents the StringBuilder-like string concatenator.
    /// </summary>
    public sealed class StringAppendConverter : IMultiValueConverter
    {
        /// <summary>
        ///     Converts accordingly.
        /// </summary>
        /// <param name="values"> The values. </param>
        /// <param name="targetType"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> The concatenated value. </returns>
        public Object Convert ( Object [ ] values , Type targetType , Object parameter , CultureInfo culture )
        {
            // If the values is not specified, throw an exception.
            if ( values == null )
            {
                // A null array throws rather than producing an empty string.
                throw new ArgumentNullException ( "values" );
            }

            // Get the value separator from the parameter.
            String separator = String.Empty;

            if ( parameter != null )
            {
                // With no parameter the values are joined with nothing between them.
                separator = parameter.ToString ( );
            }

            // Concatenate each non-empty string value.
            return String.Join ( separator ,
                                 values.Select ( item => item?.ToString ( ) )
                                       .Where ( item => !String.IsNullOrEmpty ( item ) ) );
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
