/*
 * Maps a bool binding value to Visibility: true gives Visible and false gives Collapsed, so a
 * hidden element takes no layout space. The value is unboxed directly, so null or a non-bool value
 * throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    class ConverterBoolToCollapsed : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;
                    //  El valor entrante es bool.
            bool val = (bool)value;

            if (val == true)
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns -1 for any input; no reverse mapping is done.
            return -1;
        }

        #endregion
    }

}
