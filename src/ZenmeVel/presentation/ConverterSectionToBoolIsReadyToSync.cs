/*
 * Reports whether a section is ready to sync. This is true only when the count of voted works
 * equals WorksInSection and is above zero. For example, 12 of 12 gives true, 11 of 12 gives false,
 * and 0 of 0 gives false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.db;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Sections), typeof(Boolean))]
    class ConverterSectionToBoolIsReadyToSync : IValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Sections.
            Sections section = (Sections)value;

            bool returnedVal = false;
            // countVotedWorksInSection runs on every conversion, so the result follows the current
            // vote state each time the binding updates.
            long allowedWorks = section.countVotedWorksInSection();
            long worksInSection = section.WorksInSection;

            if(allowedWorks  == worksInSection && allowedWorks > 0)
            {
                returnedVal = true;
            }

            return returnedVal;
            
        }

        public object ConvertBack(object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        #endregion
    }
}
