using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.Windows.MVVM.Converter
{
    /// <summary>
    ///     Represents a converter from byte array into icon image source - if possible.
    /// </summary>
    public sealed class ByteArrayToIconImageSourceConverter : IValueConverter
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
            // Null, non-byte-array and empty input all leave the target unchanged instead of
            // throwing.
            if ( value is not byte [ ] bytes || bytes.Length == 0 )
            {
                return Binding.DoNothing;
            }

            // Both the stream and the bitmap are disposed after the image source has been created,
            // so the factory has to finish using the bitmap before it returns.
            using ( MemoryStream memoryStream = new ( bytes ) )
            {
                using ( Bitmap bitmap = new ( memoryStream ) )
                {
                    // A parameter that does not parse as an integer keeps the original size; a
                    // number such as "16" produces a 16 by 16 square, whatever the source aspect
                    // ratio.
                    if ( parameter == null || !int.TryParse ( parameter.ToString ( ) , out int size ) )
                    {
                        return BitmapSourceFactory.Create ( bitmap );
                    }

                    using Bitmap resizedBitmap = new ( bitmap , size , size );
                    return BitmapSourceFactory.Create ( resizedBitmap );
                }
            }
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
            throw new NotImplementedException ( );
        }
    }
}
