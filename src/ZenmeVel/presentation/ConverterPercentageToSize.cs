/*
 * Binding converter that scales a percentage onto the range 0 to 200.
 */
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(int), typeof(int))]
    class ConverterPercentageToSize : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The boxed value is unboxed as double; 50 gives 100, and 33.3 gives 66 because the
            // cast to int truncates.
            double d_value = (double)value;
            return (int)(200.0 * (d_value / 100.0));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
