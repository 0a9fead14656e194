/*
 * One-way converter from a string to a BitmapImage: null or empty gives null, and ConvertBack
 * always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class StringToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var uriString = (string)value;
            if (string.IsNullOrEmpty(uriString))
            {
                return null;
            }
            // The string must be an absolute URI; a relative path makes the Uri constructor throw.
            return new BitmapImage(new Uri(uriString,UriKind.Absolute));

        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return null;
        }
    }

}
