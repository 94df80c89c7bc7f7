/*
 * Three binding converters turn a work's votes into one string sized to the jury in
 * VoteWindow.juryMembers. The first two pass the jury count to toStringVotes with different first
 * flags. The third masks every vote when its Config reports votes as hidden. A null work gives
 * "-/-/-" in the first and third converters, and the default not-voted text in the second.
 */
using ZenmeVel.control;
using ZenmeVel.db;
using ZenmeVel.windows;
using System;
using System.Linq;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToVotesStringHideUncompleted : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            String toShow = "-/-/-";

            if (value != null)
            {
                // Passes true as the first flag, while the NoHide converter passes false; the
                // third flag is false in every call in this file.
                toShow = jp.toStringVotes(VoteWindow.juryMembers.Count(), true, false);
            }
            return toShow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }

    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToVotesStringNoHide : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            String toShow = Constants.DEFAULT_TEXT_IF_WORK_NOT_VOTED;

            if (value != null)
            {
                toShow = jp.toStringVotes(VoteWindow.juryMembers.Count(), false, false);
                // An empty result from toStringVotes is replaced by the default not-voted text, so
                // the cell never shows blank.
                if (toShow == "")
                {
                    toShow = Constants.DEFAULT_TEXT_IF_WORK_NOT_VOTED;
                }
            }
            return toShow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }

    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToVotesString : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works w = (Works)value;
            String toShow = "-/-/-";
            // A new Config is created on each conversion, and its AreVotesHidden value picks the
            // branch below.
            Config c = new Config();

            if (value != null)
            {
                // Any non-zero AreVotesHidden value counts as hidden.
                if (c.AreVotesHidden != 0)
                {
                    toShow = "";
                    for (int i = 0; i < VoteWindow.juryMembers.Count(); i++)
                    {
                        // The separator goes before every mask except the first, so 3 jury members
                        // give mask, separator, mask, separator, mask; with no jury members the
                        // result is an empty string.
                        if (toShow != "")
                        {
                            toShow += Constants.SEPARADOR_ENTRE_VOTOS;
                        }
                        toShow += Constants.CHAR_TO_HIDE_VOTES;
                    }
                }
                else
                {
                    // When votes are not hidden, this makes the same call as the HideUncompleted
                    // converter.
                    toShow = w.toStringVotes(VoteWindow.juryMembers.Count(), true, false);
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
