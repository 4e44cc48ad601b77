using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.ComponentModel.DataAnnotations;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <inheritdoc cref="MarkupExtension" />
    /// <summary>
    ///     EnumerationExtension class.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        /// <summary>
        /// May hold a Nullable&lt;TEnum&gt;, since the setter accepts either the enum or its
        /// nullable form.
        /// </summary>
        private Type _enumType;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EnumerationExtension" /> class.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <exception cref="ArgumentNullException">enumType is null.</exception>
        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        /// <summary>
        ///     Gets or sets the type of the enum.
        /// </summary>
        /// <value>
        ///     The type of the enum.
        /// </value>
        /// <exception cref="ArgumentException">Type must be an Enum.</exception>
        public Type EnumType
        {
            get => _enumType;
            private set
            {
                if (_enumType == value) return;
                // Nullable enum types are accepted by checking their underlying type.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;
                if (enumType.IsEnum == false) throw new ArgumentException("Type must be an Enum.");
                _enumType = value;
            }
        }

        /// <summary>
        ///     Gets the enum values.
        /// </summary>
        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // A nullable enum lists the members of the enum it wraps.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            return Enum.GetValues(enumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, enumType));
        }

        /// <inheritdoc />
        /// <summary>
        ///     When implemented in a derived class, returns an object that is provided
        ///     as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">
        ///     A service provider helper that can provide services for the markup
        ///     extension.
        /// </param>
        /// <returns>The object value to set on the property where the extension is applied.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Gives XAML the member list directly, for example as an ItemsSource.
            return GetEnumValues();
        }
    }
}
