/*
 * Binding converter showing, as text, how many works in a Sections are voted.
 */
using ZenmeVel.db;
using System;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Sections), typeof(String))]
    class ConverterNumberWorksVotedInSection : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String toReturn = "";
            Sections s = (Sections)value;

            // The count comes from the section's countVotedWorksInSection; the converter only
            // formats it with ToString.
            toReturn = s.countVotedWorksInSection().ToString();

            return toReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
