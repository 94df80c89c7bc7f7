/*
 * Picks a border brush for a work in a multi-binding. It returns Blue when the work in values[0]
 * and the work in values[1] share AutorId, and Transparent otherwise. For example, two works whose
 * AutorId is 7 give Blue, and a null work in either slot gives Transparent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ZenmeVel.db;
using ZenmeVel.windows;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(Brush))]
    class MultiConverterSelectedWorkAuthorsToBorderBrush : IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert(object[] values, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {


            Brush _brush = Brushes.Transparent;

            // Either binding can still be DependencyProperty.UnsetValue before it resolves, and
            // casting that to Works would throw, so both are checked first.
            if (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {

                Works wk = (Works)values[0];
                Works sel_work = (Works)values[1];

                if(wk != null && sel_work != null && wk.AutorId == sel_work.AutorId)
                {
                    _brush = Brushes.Blue;
                }
                
            }

            return _brush;

        }

        public object[] ConvertBack(object value, System.Type[] targetTypes,
        object parameter, System.Globalization.CultureInfo culture)
        {

            return null;
        }

        #endregion
    }
}
