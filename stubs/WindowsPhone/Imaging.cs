// Stand-in for the phone's bitmaps (System.Windows.Media.Imaging), its JPEG decoder
// (Microsoft.Phone.PictureDecoder) and its picture library (Microsoft.Xna.Framework.Media).
// Decoding, scaling and JPEG encoding hand on to SkiaSharp; the picture library is kept in memory
// for the process.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// When a bitmap is made.
    /// </summary>
    public enum BitmapCreateOptions
    {
        /// <summary>At once.</summary>
        None
    }

    /// <summary>
    /// A decoded bitmap.
    /// </summary>
    public class BitmapSource : ImageSource
    {
        /// <summary>The pixels; null until a source is set.</summary>
        internal SKBitmap Bitmap { get; set; }

        /// <summary>The width in pixels.</summary>
        public int PixelWidth
        {
            get { return this.Bitmap == null ? 0 : this.Bitmap.Width; }
        }

        /// <summary>The height in pixels.</summary>
        public int PixelHeight
        {
            get { return this.Bitmap == null ? 0 : this.Bitmap.Height; }
        }

        /// <summary>
        /// Decodes a JPEG or PNG read from the stream's position.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            this.Bitmap = Decode(streamSource);
        }

        internal static SKBitmap Decode(Stream stream)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                SKBitmap bitmap = SKBitmap.Decode(copy.ToArray());
                if (bitmap == null)
                {
                    throw new ArgumentException("The stream holds no image that can be decoded.");
                }

                return bitmap;
            }
        }
    }

    /// <summary>
    /// A bitmap from a stream, or a Uri that it only keeps.
    /// </summary>
    public class BitmapImage : BitmapSource
    {
        /// <summary>
        /// A bitmap with no source yet.
        /// </summary>
        public BitmapImage()
        {
        }

        /// <summary>
        /// Keeps the Uri; nothing is loaded.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }

        /// <summary>The Uri given.</summary>
        public Uri UriSource { get; private set; }

        /// <summary>When the bitmap is made.</summary>
        public BitmapCreateOptions CreateOptions { get; set; }
    }

    /// <summary>
    /// A bitmap whose pixels can be written and saved as JPEG.
    /// </summary>
    public class WriteableBitmap : BitmapSource
    {
        /// <summary>
        /// A blank bitmap of a size.
        /// </summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            this.Bitmap = new SKBitmap(pixelWidth, pixelHeight);
            this.Bitmap.Erase(SKColors.Transparent);
        }

        /// <summary>
        /// A copy of a bitmap.
        /// </summary>
        public WriteableBitmap(BitmapSource source)
        {
            this.Bitmap = source.Bitmap.Copy();
        }

        /// <summary>
        /// A snapshot of an element: nothing is drawn, so a blank bitmap of its arranged size.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform)
            : this((int)element.RenderSize.Width, (int)element.RenderSize.Height)
        {
        }

        internal WriteableBitmap(SKBitmap bitmap)
        {
            this.Bitmap = bitmap;
        }

        /// <summary>
        /// Draws an element: nothing is drawn.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
        }

        /// <summary>
        /// Shows the drawn pixels: nothing changes.
        /// </summary>
        public void Invalidate()
        {
        }

        /// <summary>
        /// Writes the bitmap, scaled to targetWidth x targetHeight, as a JPEG of that quality.
        /// </summary>
        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (SKBitmap scaled = this.Bitmap.Resize(new SKImageInfo(targetWidth, targetHeight), new SKSamplingOptions(SKFilterMode.Linear)))
            {
                scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }
}

namespace Microsoft.Phone
{
    /// <summary>
    /// Decodes JPEG streams.
    /// </summary>
    public static class PictureDecoder
    {
        /// <summary>
        /// Decodes the stream at its own size.
        /// </summary>
        public static WriteableBitmap DecodeJpeg(Stream source)
        {
            return new WriteableBitmap(BitmapSource.Decode(source));
        }

        /// <summary>
        /// Decodes the stream, scaled down to fit maxPixelWidth x maxPixelHeight with its ratio.
        /// </summary>
        public static WriteableBitmap DecodeJpeg(Stream source, int maxPixelWidth, int maxPixelHeight)
        {
            SKBitmap bitmap = BitmapSource.Decode(source);
            double scale = Math.Min(1, Math.Min((double)maxPixelWidth / bitmap.Width, (double)maxPixelHeight / bitmap.Height));
            if (scale < 1)
            {
                SKImageInfo size = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                SKBitmap scaled = bitmap.Resize(size, new SKSamplingOptions(SKFilterMode.Linear));
                bitmap.Dispose();
                bitmap = scaled;
            }

            return new WriteableBitmap(bitmap);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// The phone's picture library, kept in memory for the process.
    /// </summary>
    public class MediaLibrary
    {
        private static readonly List<Picture> SavedPictures = new List<Picture>();

        /// <summary>The pictures saved so far.</summary>
        public IList<Picture> Pictures
        {
            get
            {
                lock (SavedPictures)
                {
                    return new ReadOnlyCollection<Picture>(new List<Picture>(SavedPictures));
                }
            }
        }

        /// <summary>
        /// Keeps the stream's bytes, from its position, under the name.
        /// </summary>
        public Picture SavePicture(string name, Stream source)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                source.CopyTo(copy);
                Picture picture = new Picture(name, copy.ToArray());
                lock (SavedPictures)
                {
                    SavedPictures.Add(picture);
                }

                return picture;
            }
        }
    }

    /// <summary>
    /// A picture of the library.
    /// </summary>
    public class Picture
    {
        private readonly byte[] content;

        internal Picture(string name, byte[] content)
        {
            this.Name = name;
            this.content = content;
        }

        /// <summary>The picture's name.</summary>
        public string Name { get; private set; }

        /// <summary>
        /// The picture's bytes.
        /// </summary>
        public Stream GetImage()
        {
            return new MemoryStream(this.content, false);
        }
    }
}
