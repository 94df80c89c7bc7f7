/*
 * Formats a Collection's score average from calculateScoreAverage with two fixed decimals, e.g.
 * 8.333 gives "8.33". Negative averages are shown as they come, e.g. -1 gives "-1.00".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.db;
using ZenmeVel.windows;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Collection), typeof(String))]
    class ConverterCollectionToCollectionPoints : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Collection
            Collection col = (Collection)value;

            double pts_col_average = 0;

            pts_col_average = col.calculateScoreAverage();

            // String.Format uses the current culture, so the decimal separator follows it and not
            // the binding's culture argument.
            return String.Format("{0:F2}", pts_col_average);

        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }


}
