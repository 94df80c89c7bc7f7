/*
 * Converts a bool to 1 or 0, and back by treating any positive int as true. For example, 2 gives
 * true, while 0 and -3 give false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Boolean), typeof(int))]
    class ConverterBoolToInt : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es bool.
            bool val = (bool)value;

            return (val == true) ? 1 : 0;
            
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return (((int)value) > 0) ? true : false; 
        }

        #endregion
    }
}
