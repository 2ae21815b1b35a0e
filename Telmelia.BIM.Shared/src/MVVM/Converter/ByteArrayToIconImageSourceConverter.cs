/*
 * Decodes image bytes into a GDI+ bitmap, can resize it to a square, and returns a WPF
 * BitmapSource built from a GDI bitmap handle. Empty input or input that is not a byte array
 * yields Binding.DoNothing, and ConvertBack is not supported.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Telmelia.BIM.Shared.Windows;
using Image = System.Drawing.Image;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    public sealed class ByteArrayToIconImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not byte[] imageData || imageData.Length == 0) {
                return Binding.DoNothing;
            }

            using var stream = new MemoryStream(imageData);
            var bitmapImage = new Bitmap(stream);

            // A numeric parameter such as 16 produces a 16 by 16 bitmap whatever the source aspect
            // ratio; the original is disposed once it is replaced.
            if (parameter != null && int.TryParse(parameter.ToString(), out var resizeRate)) {
                var resizedImage = new Bitmap(bitmapImage, resizeRate, resizeRate);
                bitmapImage.Dispose();
                bitmapImage = resizedImage;
            }

            IntPtr handle;
            // GetHbitmap creates a separate GDI bitmap, so the GDI+ bitmap can be disposed before
            // the source is built.
            using (bitmapImage) {
                handle = bitmapImage.GetHbitmap();
            }
            try {
                return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            } finally {
                GdiNativeMethods.DeleteObject(handle);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
