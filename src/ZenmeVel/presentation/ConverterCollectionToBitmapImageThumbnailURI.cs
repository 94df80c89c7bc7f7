/*
 * Binding converter giving the thumbnail file path of a Collection's first work, or null when
 * there is nothing to show.
 */
using ZenmeVel.db;
using System;
using System.IO;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Collection), typeof(String))]
    class ConverterCollectionToBitmapImageThumbnailURI : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the first entry of Obras is used; a null value gives a null work, and the &&
            // below stops before dereferencing it.
            Works theWork = value != null ? ((Collection)value).Obras[0] : null;
            String uri = null;
            System.Console.WriteLine("ConverterCollectionToBitmapImageThumbnailURI");

            // IndexOf must be greater than 0, so a Url that lacks "/works/" or starts with it gets
            // no path.
            if (value != null && theWork.Url.IndexOf("/works/") > 0)
            {
                // The path joins the current working directory with the work's thumbnail file
                // name, requested with an empty argument.
                uri = Directory.GetCurrentDirectory() + "\\" + theWork.getThumbnailFileName("");
            }
            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
