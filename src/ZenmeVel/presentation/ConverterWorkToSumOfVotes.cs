/*
 * Binding converter showing a work's getScore_SumOfVotes as text, or "-/-/-" when there is no
 * work.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToSumOfVotes : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            String toShow = "-/-/-";

            if (value != null)
            {
                // Without a format provider, String.Format formats the value with the current
                // thread culture.
                toShow = String.Format("{0}", jp.getScore_SumOfVotes());
            }
            return toShow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
