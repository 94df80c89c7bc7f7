/*
 * Binding converter that describes a section's download state as text: "Correct" when nothing is
 * pending, "N pending" otherwise, and "Not to download" when the section has no works.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Sections), typeof(String))]
    class ConverterPendingDownloadsInSection : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Sections s = (Sections)value;
            String result = "";

            // Both counts are queried with the section's own SectionId.
            long allWorksInSection = s.getCountWorksInSection(s.SectionId);
            long pendingWorksInSection = s.getCountWorksDownloadPending(s.SectionId);

            // The empty-section check comes first, so a section with no works never reports
            // "Correct"; e.g. 10 works with 3 pending give "3 pending".
            if (allWorksInSection > 0)
            {
                if (pendingWorksInSection == 0)
                {
                    result = "Correct";
                }
                else
                {
                    result = pendingWorksInSection.ToString() + " pending";
                }
            }
            else
            {
                result = "Not to download";
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
