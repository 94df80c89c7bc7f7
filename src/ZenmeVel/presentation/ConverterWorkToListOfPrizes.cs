/*
 * Binding converter producing the list of prizes a work received, for display as items.
 */
using ZenmeVel.control;
using ZenmeVel.db;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(System.Windows.Media.Imaging.BitmapImage))]
    class ConverterWorkToListOfPrizes : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works w = (Works)value;
            // A new collection is built on each call; it stays empty for a null work.
            ObservableCollection<Prize> toReturn = new ObservableCollection<Prize>();
            
            if (value != null)
            {
                // PREMIO_NO_PREMIO marks a work without a prize; otherwise one Prize is built from
                // PrizeIdReceived, so the list holds at most one entry.
                if (w.PrizeIdReceived != Constants.PREMIO_NO_PREMIO)
                {
                    toReturn.Add(new Prize(w.PrizeIdReceived));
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
