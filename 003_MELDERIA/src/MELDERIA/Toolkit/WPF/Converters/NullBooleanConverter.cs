using System;
using System.Globalization;
using System.Windows.Data;

namespace MELDERIA.Toolkit.WPF.Converters
{
    /// <inheritdoc cref="BooleanConverter" />
    /// <inheritdoc cref="IValueConverter" />
    /// <summary>
    ///     NullBooleanConverter class.
    /// </summary>
    public class NullBooleanConverter : BooleanConverter, IValueConverter
    {
        /// <inheritdoc />
        /// <summary>
        ///     Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-null gives true and null gives false; Reverse flips the result.
            return value != null ^ Reverse;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Converts the specified value back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Maps back to a placeholder non-null object or to null, since the original value
            // cannot be recovered.
            return (value as bool?) == true ^ Reverse ? new object() : null;
        }
    }
}
