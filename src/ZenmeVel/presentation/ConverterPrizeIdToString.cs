/*
 * Shows a prize name for a prize id, or "-" when the loaded prize's id equals
 * Constants.PREMIO_NO_PREMIO. A Prize is built for every conversion. The value must be a boxed
 * long, so a boxed int fails to unbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.control;
using ZenmeVel.db;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Int64), typeof(String))]
    class ConverterPrizeIdToString : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Int64.
            long prizeId = (long)value;
            Prize prz = new Prize(prizeId);

            string pzName = "-";

            // The test uses the id of the Prize object built above, not the incoming value.
            if(prz.PrizeId != Constants.PREMIO_NO_PREMIO)
            {
                pzName = prz.Name;
            }

            return pzName;
            
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }
}
