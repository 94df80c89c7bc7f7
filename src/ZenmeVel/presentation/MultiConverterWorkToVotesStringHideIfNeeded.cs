/*
 * Builds the votes caption for a work. values[0] is the work, which may be null, and values[1] is
 * the ControlCenter. The caption comes from toStringVotes, using the jury size from
 * VoteWindow.juryMembers and the HideVotes setting. A null work or an empty caption falls back to
 * Constants.DEFAULT_TEXT_IF_WORK_NOT_VOTED.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenmeVel.db;
using ZenmeVel.windows;
using ZenmeVel.control;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Collection), typeof(String))]
    class MultiConverterWorkToVotesStringHideIfNeeded : IMultiValueConverter
    {
        #region IValueConverter Members
        
        public object Convert(object[] value, System.Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            //  El valor entrante es Works
            Works work = (Works)value[0];
            ControlCenter cc = (ControlCenter)value[1];


            //  The default caption if no work is selected.
            string caption = Constants.DEFAULT_TEXT_IF_WORK_NOT_VOTED;

            if(work != null)
            {
                // cc is dereferenced only here, so it must be non-null whenever a work is bound.
                caption = work.toStringVotes(VoteWindow.juryMembers.Count(), false, cc.systemConfiguration.HideVotes);
            }

            if(caption == "")
            {
                caption = Constants.DEFAULT_TEXT_IF_WORK_NOT_VOTED;
            }

            return caption;
            
        }

        public object[] ConvertBack(object value, System.Type[] targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
           return null;
        }

        #endregion
    }
}
