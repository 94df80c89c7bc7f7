/*
 * Binding converter telling whether a section can be voted: true only when it has works and none
 * of them is still waiting for download.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Sections), typeof(Boolean))]
    class ConverterSectionToIsReadyToVote : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Sections vs = (Sections)value;
            bool _readyToVote = false;

            long works_in_section = vs.WorksInSection;

            // Pending downloads are checked first and take precedence; a section with zero works
            // and nothing pending falls through both branches and stays false.
            if (vs.getCountWorksDownloadPending(vs.SectionId) > 0)
            {
                _readyToVote = false;
            }
            else if (works_in_section>0)
            {
                _readyToVote = true; 
            }
            return _readyToVote;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
