/*
 * Maps a single bool, or a set of bound bools, to Visible or Collapsed for bindings and
 * multi-bindings. The parameter picks the rule: "!" inverts the single-value case, and ALL, ANY,
 * !ALL or !ANY, matched without regard to case, choose how several values combine. Input with no
 * bool, or an unknown parameter in the multi-value case, returns Binding.DoNothing, so the target
 * keeps its current value. Hidden is never produced, and neither direction converts back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Telmelia.BIM.Shared.MVVM.Converter
{
    public sealed class BooleanToVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result;
            if (value is bool b) {
                result = b;
            } else {
                return Binding.DoNothing;
            }

            // Uppercasing does not change "!", so any parameter other than exactly "!" leaves the
            // normal mapping.
            if (parameter?.ToString().ToUpperInvariant() == "!") {
                return result ? Visibility.Collapsed : Visibility.Visible;
            }

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) {
                return Binding.DoNothing;
            }

            // Non-bool entries, such as DependencyProperty.UnsetValue, are dropped before the rule
            // is applied.
            var booleanValues = values.OfType<bool>().ToList();
            if (!booleanValues.Any()) {
                return Binding.DoNothing;
            }

            // E.g. [true, false] gives Collapsed for ALL and Visible for ANY; with no parameter no
            // case matches.
            switch (parameter?.ToString().ToUpperInvariant()) {
                case "!ALL": {
                    return booleanValues.All(typedValue => typedValue) ? Visibility.Collapsed : Visibility.Visible;
                }
                case "ALL": {
                    return booleanValues.All(typedValue => typedValue) ? Visibility.Visible : Visibility.Collapsed;
                }
                case "!ANY": {
                    return booleanValues.Any(typedValue => typedValue) ? Visibility.Collapsed : Visibility.Visible;
                }
                case "ANY": {
                    return booleanValues.Any(typedValue => typedValue) ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            return Binding.DoNothing;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
