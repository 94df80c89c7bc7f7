/*
 * Formats a Collection's coherence points, taken from getCoherencePoints(false), with two fixed
 * decimals. For example, 3.456 gives "3.46". String.Format uses the current culture here, not the
 * binding's culture argument.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.db;
using ZenmeVel.windows;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Collection), typeof(String))]
    class ConverterCollectionToCoherencePoints : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Collection
            Collection col = (Collection)value;

            double coherence_points = 0;

            // The start value of 0 is always overwritten by this call.
            coherence_points = col.getCoherencePoints(false);                
            
            return String.Format("{0:F2}", coherence_points);

        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }

}
