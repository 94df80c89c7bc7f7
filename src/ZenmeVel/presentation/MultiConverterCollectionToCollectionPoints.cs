/*
 * Multi-binding form of the collection score display. values[0] must be a Collection, and
 * values[1] must be a ControlCenter or null, or its cast throws. A non-negative average is shown
 * with two fixed decimals, e.g. 8.333 gives "8.33", and a negative one is shown as "-".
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
    class MultiConverterCollectionToCollectionPoints : IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert(object[] values, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Collection
            Collection col = (Collection)values[0];
            ControlCenter cc = (ControlCenter)values[1];

            double pts_col_average = 0;
            string returnedString = "-";

            pts_col_average = col.calculateScoreAverage();

            // An average of exactly 0 counts as a real score and gives "0.00".
            if (pts_col_average >= 0)
            {
                returnedString = String.Format("{0:F2}", pts_col_average);
            }

            return returnedString;

        }

        public object[] ConvertBack(object value, System.Type[] targetTypes,
        object parameter, System.Globalization.CultureInfo culture)
        {

            return null;
        }

        #endregion
    }
}
