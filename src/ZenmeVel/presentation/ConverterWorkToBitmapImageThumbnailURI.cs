/*
 * Binding converter giving a work's thumbnail path as a string, built from the current directory
 * and getThumbnailFileName with an empty argument. It returns null when the value is null or the
 * Url has no "/works/" after its first character.
 */
using ZenmeVel.db;
using System;
using System.IO;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToBitmapImageThumbnailURI : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            String uri = null;

            // The && keeps jp.Url from being read when the value is null.
            if (value != null && jp.Url.IndexOf("/works/") > 0)
            {
                uri = Directory.GetCurrentDirectory() + "\\" + jp.getThumbnailFileName("");
            }
            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
