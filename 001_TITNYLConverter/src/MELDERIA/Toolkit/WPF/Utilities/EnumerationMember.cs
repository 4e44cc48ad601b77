/*
 * Wraps one enum value with a display text for lists, taking the first non-null of the field's
 * DisplayAttribute name, its DisplayAttribute description, its DescriptionAttribute text and
 * finally the value's own name. Each of the three lookups finds the enum field named by the
 * value's text and reads one attribute from it.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public class EnumerationMember
    {
        [Obsolete("Use Name property instead.")]
        public string? Description { get; set; }
        public string? Name { get; set; }
        public object? Value { get; set; }

        public EnumerationMember(object? enumValue, Type? enumType)
        {
            // A null enumType throws NullReferenceException here, because the null-forgiving
            // operator does no check; a non-enum type throws ArgumentException.
            if (enumType!.IsEnum is false)
                throw new ArgumentException("enumType must be Enum", nameof(enumType));

            Value = enumValue;

            // For a field marked with Display(Description = "Wide") and no name, the name lookup
            // gives null and the chain yields "Wide".
            var description = TryGetDisplayName(enumValue, enumType)
                       ?? TryGetDisplayDescription(enumValue, enumType)
                       ?? TryGetDescription(enumValue, enumType)
                       ?? enumValue!.ToString();

            Description = Name = description;
        }

        private static string? TryGetDescription(object? enumValue, Type enumType)
        {
            var mi = enumType!.GetField(enumValue!.ToString()!);
            var attribute = mi!.GetCustomAttribute<DescriptionAttribute>(false);
            return attribute?.Description;
        }

        private static string? TryGetDisplayDescription(object? enumValue, Type enumType)
        {
            var mi = enumType!.GetField(enumValue!.ToString()!);
            var attribute = mi!.GetCustomAttribute<DisplayAttribute>(false);
            return attribute?.GetDescription();
        }

        private static string? TryGetDisplayName(object? enumValue, Type enumType)
        {
            var mi = enumType!.GetField(enumValue!.ToString()!);
            var attribute = mi!.GetCustomAttribute<DisplayAttribute>(false);
            return attribute?.GetName();
        }

        /// <summary>
        /// Gives the value's own name, not the display text held in Name.
        /// </summary>
        public override string ToString() => Value!.ToString()!;
    }
}
