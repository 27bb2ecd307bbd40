/*
 * Converts between an enum value and a bool for bindings, comparing against the enum name given as
 * the converter parameter.
 */
using System;
using Xamarin.Forms;

namespace AppCore
{
    public class EnumValueConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null) return false;
            // Compares string forms, so an enum value Vertical with the parameter "Vertical" gives
            // true.
            return value.ToString().Equals(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null) return null;
            // for StackLayout-Orientation
            try
            {
                // value is only checked for null; an unknown name or a non-enum target type makes
                // Enum.Parse throw, which yields null.
                return Enum.Parse(targetType, parameter.ToString());
            }
            catch
            {
                return null;
            }

        }

    }
}
