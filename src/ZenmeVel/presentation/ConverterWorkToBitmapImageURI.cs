/*
 * Binding converter giving the path of a work's image file, or of its thumbnail when the binding's
 * ConverterParameter is "reduce". It returns null for a null work or for a Url without "/works/"
 * after its first character.
 */
using ZenmeVel.control;
using ZenmeVel.db;
using System;
using System.IO;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(String))]
    class ConverterWorkToBitmapImageURI : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            String uri = null;

            if (value != null && jp.Url.IndexOf("/works/")>0)
            {
                bool reduce = false;
                // parameter is cast to string, so it must be a string or null; any other text
                // selects the full image.
                if (parameter != null && (string) parameter == "reduce")
                {
                    reduce = true;
                }

                if (reduce)
                {
                    // The thumbnail name is requested with Constants.THUMBNAIL_1_EXTENSION,
                    // whereas the plain thumbnail converter passes an empty string.
                    uri = Directory.GetCurrentDirectory() + "\\" + jp.getThumbnailFileName(Constants.THUMBNAIL_1_EXTENSION);
                }
                else
                {
                    uri = Directory.GetCurrentDirectory() + "\\" + jp.getImageFileName();
                }
            }
            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
