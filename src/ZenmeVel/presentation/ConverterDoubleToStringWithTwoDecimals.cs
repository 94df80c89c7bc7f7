/*
 * Formats a double with two decimals and group separators using "N2". For example, 1234.5 gives
 * "1,234.50" under an English current culture. The value must be a boxed double; a boxed int fails
 * to unbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(double), typeof(String))]
    class ConverterDoubleToStringWithTwoDecimals : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante debe ser double.
            double number = (double)value;

            return String.Format("{0:N2}", number);
            
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }
}
