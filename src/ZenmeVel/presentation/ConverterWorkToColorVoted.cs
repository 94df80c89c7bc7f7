/*
 * Binding converter that colors a work by its submitted votes against the jury size in
 * VoteWindow.juryMembers: red for a null work or no votes, yellow for some votes, and green once
 * the votes reach the jury count.
 */
using ZenmeVel.db;
using ZenmeVel.windows;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(Brush))]
    class ConverterWorkToColorVoted : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works w = (Works)value;
            Brush toShow = Brushes.Red;

            if (value != null)
            {
                int votes = w.countVotesSubmitted();
                if (votes > 0)
                {
                    // Compares with the jury count at conversion time; e.g. 2 votes with 3 members
                    // give yellow, while 3 or more give green.
                    if (votes < VoteWindow.juryMembers.Count())
                    {
                        toShow = Brushes.Yellow;
                    }
                    else
                    {
                        toShow = Brushes.Green;
                    }
                }
            }
            return toShow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
