/*
 * Binding converter showing a Prize's Name, or "-" when there is no prize.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Prize), typeof(String))]
    class ConverterPrizeToString : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Casting null to a reference type gives null without throwing, so the null check
            // below still decides the result.
            Prize p = (Prize)value;
            String toReturn = "-";

            if (value != null)
            {
                toReturn = p.Name;
            }
            return toReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
