/*
 * Maps an enum-valued property to a bool that is true only when it equals ConverterParameter, and
 * maps it back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool) value == false)
            {
                // Unchecking a control leaves the source alone. Only the control that becomes
                // checked writes its parameter back.
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
