/*
 * Binding converter that turns a prize type code into text by comparing it with the two prize type
 * constants of ControlCenter.
 */
using System;
using System.Windows.Data;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(long), typeof(String))]
    class ConverterPrizeTypeToString : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be boxed as a long for this unboxing to succeed.
            long l = (long)value;
            String toReturn = "";
            // A code that matches neither constant leaves the empty string.
            switch (l)
            {
                case ControlCenter.PRIZE_TYPE_TO_COLLECTION:
                    toReturn = "to collection";
                    break;
                case ControlCenter.PRIZE_TYPE_TO_WORK:
                    toReturn = "to work";
                    break;
            }

            return toReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
