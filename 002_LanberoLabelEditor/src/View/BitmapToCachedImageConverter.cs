/*
 * Turns a System.Drawing bitmap into a frozen WPF BitmapImage for bindings, and keeps one image
 * per pixel fingerprint in a static dictionary that every converter instance shares. Convert
 * samples three rows of the bitmap to build a sum and encodes the bitmap to bytes. If that sum is
 * already a key and the stored image was loaded from the same bytes it returns the stored image;
 * otherwise it loads the bytes into a new BitmapImage,
 * freezes it and stores it under the sum. ConvertBack always throws, so bindings that use it must
 * be one-way.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Lanbero.LabelEditor.View
{
    /// <summary>
    /// This class converts the given bitmap argument to a frozen BitmapImage instance which can be used within a WPF environment.
    /// At first it checks, whether there are already cached images with the same content (same pictures selected).
    /// Next it creates a BitmapImage if nothing can be found in cache.
    /// </summary>
    internal class BitmapToCachedImageConverter : IValueConverter
    {
        /// <summary>
        /// Dictionary for caching frozen BitmapImage instances. The long value contains the checksum.
        /// </summary>
        private static Dictionary<long, BitmapImage> CachedImages = new Dictionary<long, BitmapImage>();

        /// <summary>
        /// Converts the given bitmap to a BitmapImage suitable for WPF data bindings
        /// </summary>
        /// <param name="value">Bitmap image</param>
        /// <param name="targetType">expected to be BitmapImage</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a Bitmap, null included, gives a null result rather than an
            // exception.
            Bitmap bitmap = value as Bitmap;

            if (bitmap == null)
            {
                return null;
            }

            //calculate the checksum for this bitmap. Order is interesting to detect different color sequences
            long checksum = 0;
            int width;
            // Each column adds the red value from the row at a quarter of the height, the green
            // from half height and the blue from three quarters, all by integer division; for a
            // 10x8 bitmap the rows are 2, 4 and 6, and the sum can reach at most 10 × 3 × 255 =
            // 7650.
            for (width = 0; width < bitmap.Width; width++)
            {
                //"Fingerprint" depends on the color ...
                checksum += bitmap.GetPixel(width, bitmap.Height / 4).R;
                checksum += bitmap.GetPixel(width, bitmap.Height / 2).G;
                checksum += bitmap.GetPixel(width, bitmap.Height / 4 * 3).B;
            }

            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(bitmap.GetType());
            byte[] bitmapBytes = (byte[])converter.ConvertTo(bitmap, typeof(byte[]));

            // A hit hands back the same frozen instance for every later call with that sum and the
            // same encoded bytes, so no new decode happens.
            if (CachedImages.ContainsKey(checksum) == true)
            {
                MemoryStream cachedStream = CachedImages[checksum].StreamSource as MemoryStream;
                if (cachedStream != null && cachedStream.ToArray().SequenceEqual(bitmapBytes))
                {
                    return CachedImages[checksum];
                }
            }

            BitmapImage bitmapImage = new BitmapImage();

            //begin initialization
            bitmapImage.BeginInit();

            //cast byte array back to memory stream, return as image.
            // The bitmap's type converter serializes it to a byte array, and that array becomes
            // the stream the image decodes from.
            MemoryStream memoryStream = new MemoryStream(bitmapBytes);

            bitmapImage.StreamSource = memoryStream;

            //without creating a complete copy, cache the entire image
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;

            // With OnLoad, EndInit reads the whole stream at once, so the image no longer needs
            // it; freezing then makes the shared instance read-only and usable from any thread.
            bitmapImage.EndInit();
            bitmapImage.Freeze();

            // The indexer adds the entry or overwrites an existing one with the same sum.
            CachedImages[checksum] = bitmapImage;

            return bitmapImage;
        }

        /// <summary>
        /// We do not support two way transactions, this method throws an exception
        /// </summary>
        /// <param name="value">unused</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>Always throws an exception, as this method is not supported</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("Two way conversion is not supported.");
        }
    }
}
