using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(long), typeof(String))]
    class ConverterPrizeTypeToString : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long l = (long)value;
            String toReturn = "";
            switch (l)
            {
                case 1:
                    toReturn = "to collection";
                    break;
                case 2:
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
