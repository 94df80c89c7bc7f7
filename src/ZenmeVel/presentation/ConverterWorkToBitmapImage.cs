/*
 * Binding converter that loads a work's image file from the images folder of the current directory
 * into a BitmapImage. If loading fails, it shows a message box and returns null.
 */
using ZenmeVel.db;
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;

namespace ZenmeVel.presentation
{
    [ValueConversion(typeof(Works), typeof(System.Windows.Media.Imaging.BitmapImage))]
    class ConverterWorkToBitmapImage : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Works jp = (Works)value;
            System.Windows.Media.Imaging.BitmapImage bimp = null;
            String file = null;

            if (value != null)
            {
                // lio is where "/works/" starts; only positions above 0 are used.
                int lio = jp.Url.IndexOf("/works/");
                if (lio > 0)
                {
                    try
                    {
                        // Adding 7, the length of "/works/", keeps the rest of the Url as the file
                        // name, e.g. a Url ending in "/works/b.jpg" gives "b.jpg" under "images".
                        file = jp.Url.Substring(lio + 7);
                        file = Directory.GetCurrentDirectory() + "\\images\\" + file;

                        // An Absolute Uri needs a rooted path, which the current directory
                        // supplies.
                        bimp = new System.Windows.Media.Imaging.BitmapImage(new Uri(file, UriKind.Absolute));
                    }
                    catch (System.Exception excep)
                    {
                        // Any exception thrown while building the Uri or the BitmapImage is
                        // reported to the user here, and bimp stays null.
                        MessageBox.Show("Error while opening the image " + jp.Url.Substring(lio + 7) + " .\n Error message: " + excep.Message,
                            "Error opening image", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            return bimp;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }
    }
}
