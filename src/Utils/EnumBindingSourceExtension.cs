/*
 * XAML markup extension that turns an enum type into an array of value/description pairs for list
 * controls. Each description comes from EnumHelper, so a [Description] attribute wins over the
 * member name.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private readonly Type _enumType;

        public EnumBindingSourceExtension(Type enumType)
        {
            _enumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Enum.GetValues throws ArgumentException when the type isn't an enum. Values come
            // back ordered by their underlying number.
            return Enum.GetValues(_enumType).Cast<object>().Select(enumValue => new EnumMember {Value = enumValue, Description = EnumHelper.GetDescription((Enum) enumValue) }).ToArray();
        }

        public class EnumMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }
    }
}
