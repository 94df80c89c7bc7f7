/*
 * Hides an element, keeping its layout space, when the bound string equals the ConverterParameter
 * string; any other value leaves it Visible. The comparison is ordinal and case-sensitive, e.g.
 * "Abc" against "abc" stays Visible. Two null values count as equal and give Hidden. A cast
 * failure is logged and the result stays Visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(String), typeof(Visibility))]
    class ConverterStringToHiddenVisibilityIfMatch : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = Visibility.Visible;

            //  The try is to avoid problems with values that are not strings.
            try
            {
                string val = (string)value;
                string keyStr = (string)parameter;

                if (val == keyStr)
                {
                    visibility = Visibility.Hidden;
                }
            }
            catch(Exception ex)
            {
                // Only the cast to string can fail here; the error is written through CLog and the
                // default Visible is returned.
                CLog.error_log("ConverterStringToHiddenVisibilityIfMatch - Error in conversion: " + ex.ToString());
            }

            return visibility;

        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }
}
