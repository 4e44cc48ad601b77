using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <summary>
    ///     EnumerationMember class.
    /// </summary>
    public class EnumerationMember
    {
        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>
        ///     The description.
        /// </value>
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>
        ///     The value.
        /// </value>
        public object Value { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EnumerationMember" /> class.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <exception cref="ArgumentException">enumType must be Enum; enumType</exception>
        public EnumerationMember(object enumValue, Type enumType)
        {
            if (enumType.IsEnum == false) throw new ArgumentException("enumType must be Enum", nameof(enumType));

            Value = enumValue;
            // The label comes from the first available source, in this order: DisplayAttribute
            // name, then DisplayAttribute description, then DescriptionAttribute, then the raw
            // member name.
            var description = TryGetDisplayName(enumValue, enumType) ??
                              TryGetDisplayDescription(enumValue, enumType) ??
                              TryGetDescription(enumValue, enumType) ??
                              enumValue.ToString();
#pragma warning disable 618
            // Both properties get the same label, so callers of the obsolete Description still see
            // the current text.
            Name = Description = description;
#pragma warning restore 618
        }

        /// <summary>
        /// Looks up the field by its ToString name, so a value that matches no single member, such
        /// as a combined flags value, has no field and throws.
        /// </summary>
        private static string TryGetDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false)?.Description;
        }

        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetDescription();
        }

        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetName();
        }

        /// <inheritdoc />
        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Returns the enum value's name, not the display label held in Name.
            return Value.ToString();
        }
    }
}
