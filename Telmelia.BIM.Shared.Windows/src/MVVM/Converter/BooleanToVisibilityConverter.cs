using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Converter
{
    /// <summary>
    ///     Represents the multi boolean to visibility value converter.
    /// </summary>
    public sealed class BooleanToVisibilityConverter : IValueConverter , IMultiValueConverter
    {
        /// <summary>
        ///     Converts accordingly.
        /// </summary>
        /// <param name="value"> The value. </param>
        /// <param name="targetType"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> The accordingly visibility value. </returns>
        public Object Convert ( Object value , Type targetType , Object parameter , CultureInfo culture )
        {
            // Convert value to a true boolean value.
            if ( value is Boolean booleanValue )
            {
                // Everything is fine as it is.
            }
            else
            {
                // This is not the value we expect, do nothing this time.
                return Binding.DoNothing;
            }

            // If the conversion has to be negotiated, return the visibilty member accordingly.
            if ( ( parameter != null ? parameter.ToString ( ) .ToUpperInvariant ( ) : null ) == "!" )
            {
                // Upper-casing has no effect on "!", so only that exact parameter inverts. Any
                // other parameter gives the plain mapping, where false maps to Collapsed, not
                // Hidden.
                return booleanValue ? Visibility.Collapsed : Visibility.Visible;
            }

            // Return the visibilty member accordingly.
            return booleanValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///     Stemming from IValueConverter, this method is not implemented.
        /// </summary>
        /// <param name="value"> The value. </param>
        /// <param name="targetType"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> Nothing. </returns>
        public Object ConvertBack ( Object value , Type targetType , Object parameter , CultureInfo culture )
        {
            // This converter is one-way only; a TwoWay binding will throw here.
            throw new NotImplementedException ( );
        }

        /// <summary>
        ///     Converts accordingly.
        /// </summary>
        /// <param name="values"> The values. </param>
        /// <param name="targetType"> The type of the target. </param>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="culture"> The culture. </param>
        /// <returns> The accordingly visibility value. </returns>
        public Object Convert ( Object [ ] values , Type targetType , Object parameter , CultureInfo culture )
        {
            // Convert object values to true boolean values.
            if ( values == null )
            {
                // This is not the values we expect, do nothing this time.
                return Binding.DoNothing;
            }

            // Non-boolean items, such as unset or null values, are dropped rather than counted as
            // false.
            List < Boolean > booleanValues = values.OfType < Boolean > ( ).ToList ( );

            // If there are no boolean values to process, do nothing.
            if ( booleanValues.Count == 0 )
            {
                // Keeps the current target value when no binding has produced a boolean yet.
                return Binding.DoNothing;
            }

            // In relation with the parameter specification, calculate the visibility accordingly.
            switch ( parameter != null ? parameter.ToString ( ) .ToUpperInvariant ( ) : null )
            {
                // All boolean values have to be true in order to hide the view.
                case "!ALL" : return booleanValues.All ( typedValue => typedValue ) ? Visibility.Collapsed : Visibility.Visible;

                // All boolean values have to be true in order to show the view.
                case "ALL" : return booleanValues.All ( typedValue => typedValue ) ? Visibility.Visible : Visibility.Collapsed;

                // Any boolean value has to be true in order to hide the view.
                case "!ANY" : return booleanValues.Any ( typedValue => typedValue ) ? Visibility.Collapsed : Visibility.Visible;

                // Any boolean value has to be true in order to show the view.
                case "ANY" : return booleanValues.Any ( typedValue => typedValue ) ? Visibility.Visible : Visibility.Collapsed;

                // The parameter match ignores case, e.g. "any" and "ANY" behave the same; a
                // missing or unknown parameter leaves the target unchanged.
                default : break;
            }

            // Default value.
            return Binding.DoNothing;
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
