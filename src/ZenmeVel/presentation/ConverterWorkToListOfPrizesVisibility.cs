/*
 * Binding converter mapping a work to the Visibility of its prize list area.
 */
using ZenmeVel.control;
using ZenmeVel.db;
using System;
using System.Windows;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(Visibility))]
    class ConverterWorkToListOfPrizesVisibility : IValueConverter
    {
        // Devuelve "hidden" cuando no hay premios en la lista.
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works w = (Works)value;
            Visibility toReturn = Visibility.Hidden;

            if (value != null)
            {
                // The prize list is fetched with Constants.PREMIO_NO_PREMIO as the argument; any
                // entry makes the area Visible, while a null work stays Hidden.
                if (w.get_list_of_prizes(Constants.PREMIO_NO_PREMIO).Count > 0)
                {
                    toReturn= Visibility.Visible;
                }
            }
            return toReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
