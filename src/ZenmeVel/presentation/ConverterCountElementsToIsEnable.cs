using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Int32), typeof(Boolean))]
    class ConverterCountElementsToIsEnable : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Int32
            int val = (int)value;

            //  El valor retornado será para IsEnabled. Si es mayor que cero lo habilitamos.
            return (val > 0) ? true : false;
            
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            bool val = (bool)value;

            // Maps enabled back to a count of 1 and disabled back to 0, not to the original count.
            return (val == true) ? 1 : 0;
        }

        #endregion
    }
}
