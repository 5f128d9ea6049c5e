/*
 * Builds composite images from Silverlight/WPF-style elements and saves them to the phone's media
 * library. CreateWaterMark lays a photo over a two-row grid with a text strip beneath it, then
 * renders the grid into a new bitmap. The public CombineImages checks two equal-length lists of
 * before and after bitmaps. A single pair goes to the private overload, which picks a stacking
 * direction from the aspect ratios; longer lists are stacked as two rows. All stacking goes
 * through InternalStackImages, which sizes the output, lays the images out in a WrapPanel and
 * renders it. SaveImage encodes any of these bitmaps as JPEG and stores it.
 */
namespace UIFramework.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Microsoft.Phone.Controls;
    using Microsoft.Xna.Framework.Media;
    using UIFramework.Localization;

    public static class ImageHelper
    {
        /// <summary>
        /// Absolute tolerance used by IsDoubleEqual when comparing aspect ratios, so width/height
        /// quotients that differ only by floating-point rounding count as equal.
        /// </summary>
        private const double DoubleEquality = 0.00000001D;

        /// <summary>
        /// NOTE: IT TAKES SignificantTime TO PROCESS THE IMAGES!!! Use Thread or BackgroundWorker
        /// </summary>
        /// <param name="bitmap">
        /// Input image <see cref="WriteableBitmap"/>
        /// </param>
        /// <param name="fileName">
        /// Resulted file name
        /// </param>
        public static bool SaveImage(WriteableBitmap bitmap, string fileName)
        {
            // The JPEG is encoded into memory first because SavePicture takes a stream rather than
            // a bitmap.
            using (var stream = new MemoryStream())
            {
                // Encodes at the bitmap's own pixel size with orientation 0, so the saved picture
                // is neither scaled nor rotated.
                bitmap.SaveJpeg(stream, bitmap.PixelWidth, bitmap.PixelHeight, 0, Constant.JpegQuality);
                // Encoding leaves the position at the end of the data, so it is rewound here;
                // otherwise SavePicture would read from the end.
                stream.Position = Constant.Zero;

                // Only media library failures become a false result; an exception thrown by
                // SaveJpeg above is not caught and reaches the caller.
                try
                {
                    var library = new MediaLibrary();
                    library.SavePicture(fileName, stream);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }

        public static WriteableBitmap CreateWaterMark(WriteableBitmap SourceImage)
        {
            // The border is added as the grid's first child and spans both rows, so it frames the
            // photo and the text strip and is drawn beneath them.
            Border border = new Border();
            border.BorderBrush = new SolidColorBrush(Constant.PhotoBorderColor);
            border.BorderThickness = Constant.BorderThickness;

            Grid gridBg = new Grid();
            gridBg.Background = new SolidColorBrush(Constant.WatermarkBachgroundColor);
            {
                // Row 0 is star-sized and takes the space the text row leaves; it holds the photo.
                RowDefinition newDef = new RowDefinition();
                newDef.Height = new GridLength(1.0, GridUnitType.Star);
                gridBg.RowDefinitions.Add(newDef);
            }

            gridBg.Children.Add(border);
            Grid.SetRowSpan(border, 2);

            {
                // Row 1 is auto-sized, so it is only as tall as the text stack placed in it.
                RowDefinition newDef = new RowDefinition();
                newDef.Height = new GridLength(1.0, GridUnitType.Auto);
                gridBg.RowDefinitions.Add(newDef);
            }

            Image imagePhoto = new Image();
            imagePhoto.Margin = Constant.SavePhotoMargin;
            // Stretch.None draws the photo at its own pixel size, so the watermark does not
            // rescale it.
            imagePhoto.Stretch = Stretch.None;
            imagePhoto.Source = SourceImage;
            imagePhoto.UpdateLayout();

            StackPanel stack = new StackPanel();
            stack.VerticalAlignment = VerticalAlignment.Center;
            stack.HorizontalAlignment = HorizontalAlignment.Left;
            stack.Margin = Constant.WatermarkMargin;
            stack.Orientation = Orientation.Horizontal;

            TextBlock mainTitle = new TextBlock();            
            mainTitle.Text = Strings.watermarkMainTitle;
            mainTitle.Foreground = new SolidColorBrush(Constant.WatermarkMainTitleColor);
            //Base on FontSize define in resources and image pixelwidth / device screen
            //font size in resources is fontsize on devide screen
            mainTitle.FontSize = Constant.WatermarkFontSize * (SourceImage.PixelWidth / Constant.WatermarkScale);            
            stack.Children.Add(mainTitle);

            TextBlock subTitle = new TextBlock();
            subTitle.Text = Strings.watermarkSubTitle;
            subTitle.Foreground = new SolidColorBrush(Constant.WatermarkSubTitleColor);
            //Base on FontSize define in resources and image pixelwidth / device screen
            //font size in resources is fontsize on devide screen
            subTitle.FontSize = Constant.WatermarkFontSize * (SourceImage.PixelWidth / Constant.WatermarkScale);
            subTitle.Margin = Constant.WatermarkTitleMargin;            
            stack.Children.Add(subTitle);

            TextBlock content = new TextBlock();
            content.Text = Strings.watermarkContent;
            content.Foreground = new SolidColorBrush(Constant.WatermarkContentColor);
            //Base on FontSize define in resources and image pixelwidth / device screen
            //font size in resources is fontsize on devide screen
            content.FontSize = Constant.WatermarkFontSize * (SourceImage.PixelWidth / Constant.WatermarkScale);
            stack.Children.Add(content);

            // The photo and text are added after the border so they are drawn over it.
            gridBg.Children.Add(imagePhoto);
            gridBg.Children.Add(stack);

            Grid.SetRow(imagePhoto, Constant.Zero);
            Grid.SetRow(stack, Constant.One);

            // Measuring against the source's pixel size gives the grid its desired size, which
            // Arrange then uses in full; without both steps the elements have no size to render
            // at.
            gridBg.Measure(new Size(SourceImage.PixelWidth, SourceImage.PixelHeight));
            gridBg.Arrange(new Rect(Constant.Zero, Constant.Zero, gridBg.DesiredSize.Width, gridBg.DesiredSize.Height));
            gridBg.UpdateLayout();

            // Renders the arranged grid at its laid-out size with no transform.
            return new WriteableBitmap(gridBg, null);
        }

        public static WriteableBitmap CombineImages(IList<WriteableBitmap> imgBefore, IList<WriteableBitmap> imgAfter)
        {
            if (imgBefore == null)
            {
                throw new ArgumentNullException("imgBefore");
            }

            if (imgAfter == null)
            {
                throw new ArgumentNullException("imgAfter");
            }

            // Empty lists are rejected before the count comparison, so two empty lists also fail
            // here.
            if (imgBefore.Count == Constant.Zero || imgAfter.Count == Constant.Zero)
            {
                throw new ArgumentOutOfRangeException("Cannot process empty image list");
            }

            if (imgBefore.Count != imgAfter.Count)
            {
                throw new ArgumentOutOfRangeException("Original and processed images should have the same count");
            }

            // if only one picture
            if (imgBefore.Count == Constant.One)
            {
                // The private overload returns null, not an exception, for null or zero-sized
                // bitmaps.
                return CombineImages(imgBefore[Constant.Zero], imgAfter[Constant.Zero]);
            }

            // Before images come first and after images follow. For example, 3 of each gives 6
            // images at 3 per line, so the befores fill the first row and the afters the second.
            // Every image is scaled to the first before image's height.
            var combinedList = new List<WriteableBitmap>(imgBefore);
            combinedList.AddRange(imgAfter);
            return InternalStackImages(combinedList, Orientation.Horizontal, imgBefore.Count, imgBefore[0].PixelHeight);
        }

        private static WriteableBitmap CombineImages(WriteableBitmap before, WriteableBitmap after)
        {
            if (before == null || after == null)
            {
                return null;
            }

            if (before.PixelWidth <= Constant.Zero || before.PixelHeight <= Constant.Zero ||
                     after.PixelWidth <= Constant.Zero || after.PixelHeight <= Constant.Zero)
            {
                return null;
            }

            var images = new List<WriteableBitmap>
             {
                 before,
                 after
             };

            // Landscape photos with the same ratio are stacked one above the other, portrait ones next to each other;
            // photos with different ratios are stacked one above the other
            if (IsDoubleEqual((double)before.PixelWidth / before.PixelHeight, (double)after.PixelWidth / after.PixelHeight))
            {
                if (before.PixelWidth > before.PixelHeight)
                {
                    // Same-ratio landscape pair: one column as wide as the before image. For
                    // example, 800x600 and 400x300 both give a ratio of 1.333. Each image becomes
                    // 800 wide, and the result is 800x1200.
                    return InternalStackImages(images, Orientation.Vertical, 2, before.PixelWidth);
                }

                // Same-ratio portrait pair: one row as tall as the before image, with widths
                // scaled to keep each aspect.
                return InternalStackImages(images, Orientation.Horizontal, 2, before.PixelHeight);
            }

            // With different ratios the pair is still stacked vertically, and both are scaled to
            // the before image's width.
            return InternalStackImages(images, Orientation.Vertical, 2, before.PixelWidth);
        }

        /// <summary>
        /// Here lineHeight is the thickness of each line across the stacking direction. It is a row
        /// height for Horizontal and a column width for Vertical.
        /// </summary>
        private static WriteableBitmap InternalStackImages(List<WriteableBitmap> images, Orientation orientation, int imagesPerLine, int lineHeight)
        {
            if (images == null ||
                images.Count == Constant.Zero ||
                imagesPerLine <= Constant.Zero ||
                lineHeight <= Constant.Zero)
            {
                return null;
            }

            var size = new Size(Constant.Zero, Constant.Zero);

            // Calculating total number of lines
            int totalLines = images.Count / imagesPerLine;
            // Rounds the line count up. For example, 5 images at 2 per line gives 5/2 = 2, plus 1
            // for the remainder, so 3 lines.
            if (images.Count % imagesPerLine != Constant.Zero)
            {
                totalLines++;
            }

            // Calculating size of the resulted image 
            if (orientation == Orientation.Horizontal)
            {
                // The line length is summed from the first imagesPerLine images only. Each image
                // is scaled to lineHeight and rounded up, so 800x600 at lineHeight 600 adds 800
                // and 400x300 adds 800.
                size.Height = lineHeight * totalLines;
                for (int i = 0; i < images.Count && i < imagesPerLine; i++)
                {
                    size.Width += (int)Math.Ceiling(((double)images[i].PixelWidth) * lineHeight / images[i].PixelHeight);
                }
            }
            else
            {
                // Same rule turned sideways: each image in the first column is scaled to width
                // lineHeight and its height is rounded up and added.
                size.Width = lineHeight * totalLines;
                for (int i = 0; i < images.Count && i < imagesPerLine; i++)
                {
                    size.Height += (int)Math.Ceiling(((double)images[i].PixelHeight) * lineHeight / images[i].PixelWidth);
                }
            }

            // preparing wrap panel for stacking images
            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Orientation = orientation;

            // adding images to WrapPanel
            for (int i = 0; i < images.Count; i++)
            {
                Image image = new Image();
                image.Source = images[i];
                // Only the dimension across the line is fixed; the Image's default uniform stretch
                // derives the other from the bitmap's aspect ratio.
                if (orientation == Orientation.Horizontal)
                {
                    image.Height = lineHeight;
                }
                else
                {
                    image.Width = lineHeight;
                }

                wrapPanel.Children.Add(image);
            }

            // Process stack and create image from WriteableBitmap
            wrapPanel.Measure(size);
            wrapPanel.Arrange(new Rect(Constant.Zero, Constant.Zero, wrapPanel.DesiredSize.Width, wrapPanel.DesiredSize.Height));
            wrapPanel.UpdateLayout();
            // The output uses the computed size, truncated to whole pixels, rather than the
            // panel's desired size.
            WriteableBitmap writableBitmap = new WriteableBitmap((int)size.Width, (int)size.Height);
            writableBitmap.Render(wrapPanel, null);
            // Invalidate after Render so the rendered pixels are present in the returned bitmap.
            writableBitmap.Invalidate();

            return writableBitmap;
        }

        private static bool IsDoubleEqual(double a, double b)
        {
            // Compares with the fixed absolute tolerance, not a relative one.
            return Math.Abs(a - b) < DoubleEquality;
        }
    }
}
