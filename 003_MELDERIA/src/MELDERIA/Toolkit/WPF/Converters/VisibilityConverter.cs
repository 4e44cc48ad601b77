using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MELDERIA.Toolkit.WPF.Converters
{
    #region BooleanConverter abstract class

    /// <summary>
    ///     BooleanConverter class.
    /// </summary>
    /// <seealso cref="VisibilityConverter" />
    public abstract class BooleanConverter
    {
        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="BooleanConverter" /> is reverse.
        /// </summary>
        /// <value>
        ///     <c>true</c> if reverse; otherwise, <c>false</c>.
        /// </value>
        public bool Reverse { get; set; }
    }

    #endregion

    #region VisibilityConverter abstract class

    /// <summary>
    ///     VisibilityConverter class.
    /// </summary>
    /// <seealso cref="IValueConverter" />
    public abstract class VisibilityConverter
    {
        /// <summary>
        ///     Gets or sets a value indicating whether to collapse to nothing.
        /// </summary>
        /// <value>
        ///     <c>true</c> if collapse; otherwise, <c>false</c>.
        /// </value>
        public bool Collapse { get; set; } = true;

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="VisibilityConverter" /> is reverse.
        /// </summary>
        /// <value>
        ///     <c>true</c> if reverse; otherwise, <c>false</c>.
        /// </value>
        public bool Reverse { get; set; }
    }

    #endregion

    #region SingleVisibilityConverter abstract class

    /// <summary>
    ///     SingleVisibilityConverter class.
    /// </summary>
    /// <seealso cref="VisibilityConverter" />
    /// <seealso cref="IValueConverter" />
    public abstract class SingleVisibilityConverter : VisibilityConverter, IValueConverter
    {
        /// <summary>
        ///     Determines whether the specified value is true.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        protected abstract bool IsTrue(object value, object parameter = null);

        /// <summary>
        ///     Converts back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        ///     Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A true result gives Visible unless Reverse is set. The hidden state collapses by
            // default because Collapse starts as true.
            if (IsTrue(value, parameter) != Reverse) return Visibility.Visible;
            return Collapse ? Visibility.Collapsed : Visibility.Hidden;
        }
    }

    #endregion
}
