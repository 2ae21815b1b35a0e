/*
 * A one-way WPF value converter that shows a ResponseSeverity as the matching warning image from
 * ImageHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Dialogs.Shared;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Converter
{
    /// <summary>
    /// Shows a <see cref="ResponseSeverity"/> (WarningImageViewModel.WarningLevel) as the warning image of
    /// <see cref="ImageHelper.WarningImage"/>.
    /// </summary>
    public sealed class ResponseSeverityToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, null included, gives Binding.DoNothing, so the binding leaves its
            // target as it is instead of setting null.
            return value is ResponseSeverity severity
                ? ImageHelper.WarningImage(severity)
                : Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An image is never turned back into a severity, so a two-way binding through this
            // converter throws.
            throw new NotSupportedException();
        }
    }
}
