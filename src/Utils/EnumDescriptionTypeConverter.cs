/*
 * Type converter that renders an enum value as its [Description] text when converting to string.
 * Every other destination type is handed to EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type) { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // GetField finds a field only for a value that is exactly one named member. An
                    // undefined number such as (AccountType)5 has ToString "5", finds no field and
                    // falls through to the empty string.
                    FieldInfo fieldInfo = value.GetType().GetField(value.ToString());

                    if (fieldInfo != null)
                    {
                        DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        // An attribute with an empty description falls back to the member name.
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }

                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
