/*
 * Markup extension that turns an enum type, or a nullable enum type, into a list of
 * EnumerationMember items when the markup is evaluated. The constructor sends the type through the
 * EnumType setter, which rejects null and any non-enum type, and ProvideValue returns the members
 * of the wrapped enum.
 */
using System.Collections;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public EnumerationExtension(Type enumType) => EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));

        public Type EnumType
        {
            get => _enumType;
            private set
            {
                if (_enumType == value)
                    return;

                var enumType = Nullable.GetUnderlyingType(value) ?? value;
                if (enumType.IsEnum is false)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            // A nullable enum lists the members of the enum it wraps.
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            // The select is deferred, so each enumeration of the result builds new
            // EnumerationMember objects from the same value array.
            return from object enumValue in Enum.GetValues(enumType) select new EnumerationMember(enumValue, enumType);
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => GetEnumValues();
    }
}
