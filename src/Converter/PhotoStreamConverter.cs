/*
 * Converts a bound Stream into a BitmapImage for display, for one-way bindings only: null or
 * non-stream values give null, and ConvertBack throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace UIFramework.Converter
{
    public class PhotoStreamConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            //for large image, cannot use writableBitmap: System.ArgumentException: Bitmap size exceeds 4096x4096 size limit
            if (value is Stream)
            {
                var bitmap = new BitmapImage();
                // The image is read from the stream's current position; the converter neither
                // rewinds nor closes the stream.
                bitmap.SetSource(value as Stream);
                return bitmap;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
