/*
 * Binding converter giving a section's voting status text: "Complete" when the voted count equals
 * the work count, otherwise the prompt to double click.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Sections), typeof(String))]
    class ConverterSectionToMessageOfPendingVotes : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Sections s = (Sections)value;
            String result = "Double click to vote";

            long votedWorks = s.countVotedWorksInSection();
            long workCount = s.WorksInSection;

            // The test is exact equality, so a section with no works has 0 voted and counts as
            // "Complete".
            if (votedWorks == workCount)
            {
                result = "Complete";
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
