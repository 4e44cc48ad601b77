using System;
using System.Globalization;
using System.Windows.Data;

namespace MELDERIA.Toolkit.WPF.Converters
{
    /// <inheritdoc />
    /// <summary>
    ///     InverseBooleanConverter class.
    /// </summary>
    /// <seealso cref="T:System.Windows.Data.IValueConverter" />
    public class InverseBooleanConverter : IValueConverter
    {
        public InverseBooleanConverter()
        {
        }

        /// <summary>
        ///     Gets the instance for static binding.
        /// </summary>
        /// <value>
        ///     The instance.
        /// </value>
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        /// <inheritdoc />
        /// <summary>
        ///     Converts the specified value to an inverted value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, including null, converts to null rather than throwing.
            var boolValue = value as bool?;

            return boolValue.HasValue ? !(bool)boolValue : (bool?)null;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Converts the specified value back to an inverted value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inverting is its own inverse, so ConvertBack applies the same rule as Convert.
            var boolValue = value as bool?;

            return boolValue.HasValue ? !(bool)boolValue : (bool?)null;
        }
    }
}
