/*
 * Binding converter from a Boolean to Visibility: true gives Visible and false gives Hidden, which
 * still reserves the element's layout space, unlike Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    class ConverterBoolToVisibility : IValueConverter
    {
        public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Boolean value2 = (Boolean)value;
            Visibility result = Visibility.Hidden ;

            if (value2)
            {
                result = Visibility.Visible;
            }
            return result;
        }

        /// <summary>
        /// No reverse conversion is done; the method always returns -1.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
