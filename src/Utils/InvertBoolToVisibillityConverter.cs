/*
 * One-way WPF converter that hides an element when the bound value is true and shows it when the
 * value is false or null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class InvertBoolToVisibillityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible;
            }

            // Convert.ToBoolean also accepts "True"/"False" strings and numbers, treating non-zero
            // as true. Any other string throws FormatException.
            return System.Convert.ToBoolean(value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
