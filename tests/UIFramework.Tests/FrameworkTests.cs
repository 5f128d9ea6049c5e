using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.FaceSdk.Image;
using Microsoft.Phone;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using UIFramework.Common;
using UIFramework.Controls;
using UIFramework.Converter;
using UIFramework.Framework;
using UIFramework.Localization;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// SettingsFile keeps the culture as "key,value" lines in settings.txt.
    /// </summary>
    public class SettingsFileTests : PhoneTest
    {
        /// <summary>
        /// A culture is saved in settings.txt and read back; null is saved as "auto" and reads back as null.
        /// </summary>
        [Fact]
        public void CultureIsSavedAndReadBack()
        {
            SettingsFile.Culture = new CultureInfo("zh-CN");
            Assert.Contains("culture,zh-cn", this.Lines());
            Assert.Equal("zh-CN", SettingsFile.Culture.Name);
            SettingsFile.Culture = null;
            Assert.Contains("culture,auto", this.Lines());
            Assert.Null(SettingsFile.Culture);
        }

        /// <summary>
        /// Lines split at the first comma, the first of a repeated key wins, and lines with no comma are dropped on save.
        /// </summary>
        [Fact]
        public void LinesSplitAtFirstComma()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                using (StreamWriter writer = new StreamWriter(store.CreateFile("settings.txt")))
                {
                    writer.Write("other,a,b\nother,c\nnocomma\nculture,en\nculture,zh-cn\n");
                }
            }

            Assert.Equal("en", SettingsFile.Culture.Name);
            SettingsFile.Culture = new CultureInfo("zh-CN");
            string[] lines = this.Lines();
            Assert.Contains("other,a,b", lines);
            Assert.Contains("culture,zh-cn", lines);
            Assert.DoesNotContain("other,c", lines);
            Assert.DoesNotContain("nocomma", lines);
        }

        private string[] Lines()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                using (StreamReader reader = new StreamReader(store.OpenFile("settings.txt", FileMode.Open)))
                {
                    return reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
                }
            }
        }
    }

    /// <summary>
    /// A terms-of-use overlay whose Accept raises Accepted.
    /// </summary>
    public class TermsBox : UserControl, ITermsOfUse
    {
        /// <summary>
        /// Raised when the person accepts the terms.
        /// </summary>
        public event EventHandler Accepted;

        /// <summary>
        /// The person accepts the terms.
        /// </summary>
        public void Accept()
        {
            this.Accepted(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Terms lays an overlay over the page's root grid until the terms are accepted.
    /// </summary>
    public class TermsTests : PhoneTest
    {
        /// <summary>
        /// The overlay shows until accepted; acceptance removes it and is remembered in storage.
        /// </summary>
        [Fact]
        public void AcceptanceRemovesOverlayAndIsRemembered()
        {
            Grid grid = new Grid();
            Page page = new Page { Content = grid };
            new Terms(page).TryTermsChecking<TermsBox>();
            TermsBox box = Assert.IsType<TermsBox>(Assert.Single(grid.Children));
            box.Accept();
            Assert.Empty(grid.Children);
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                Assert.True(store.DirectoryExists("TermsStatus"));
            }

            PhoneApplicationService.Current.State.Clear();
            new Terms(page).TryTermsChecking<TermsBox>();
            Assert.Empty(grid.Children);
        }

        /// <summary>
        /// An overlay already on the first-child chain is not added again.
        /// </summary>
        [Fact]
        public void NoSecondOverlay()
        {
            Grid grid = new Grid();
            Terms terms = new Terms(new Page { Content = grid });
            terms.TryTermsChecking<TermsBox>();
            terms.TryTermsChecking<TermsBox>();
            Assert.Single(grid.Children);
        }

        /// <summary>
        /// A page whose root is no Grid cannot take the overlay.
        /// </summary>
        [Fact]
        public void RootMustBeGrid()
        {
            Terms terms = new Terms(new Page { Content = new StackPanel() });
            Assert.Throws<InvalidOperationException>(() => terms.TryTermsChecking<TermsBox>());
        }
    }

    /// <summary>
    /// IOHelper reads and writes files in isolated storage.
    /// </summary>
    public class IOHelperTests : PhoneTest
    {
        /// <summary>
        /// WriteMeta then ReadMeta gives the value back, in a store that has no meta folder yet.
        /// </summary>
        [Fact]
        public void MetaIsWrittenAndReadBack()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                Assert.False(store.DirectoryExists(IOHelper.MetaFolder));
                IOHelper.WriteMeta("name", "value", store);
                Assert.Equal("value", IOHelper.ReadMeta("name", store));
            }
        }

        /// <summary>
        /// SafeCopyStream and SafeCopyFile copy the bytes.
        /// </summary>
        [Fact]
        public void StreamsAndFilesAreCopied()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                IOHelper.SafeCopyStream("a.bin", new MemoryStream(new byte[] { 1, 2, 3 }), store);
                IOHelper.SafeCopyFile("a.bin", "b.bin", store);
                using (MemoryStream copy = new MemoryStream())
                {
                    using (Stream file = store.OpenFile("b.bin", FileMode.Open))
                    {
                        file.CopyTo(copy);
                    }

                    Assert.Equal(new byte[] { 1, 2, 3 }, copy.ToArray());
                }
            }
        }

        /// <summary>
        /// Two copies on two threads, which both read before either writes, each write their own bytes.
        /// </summary>
        [Fact]
        public async Task CopiesOnTwoThreadsKeepTheirOwnBytes()
        {
            using (Barrier barrier = new Barrier(2))
            {
                await Task.WhenAll(new byte[] { 1, 2 }.Select(value => Task.Run(() =>
                    IOHelper.SafeCopyStream("copy" + value, new MeetingStream(value, barrier), null))));
            }

            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                foreach (byte value in new byte[] { 1, 2 })
                {
                    using (BinaryReader file = new BinaryReader(store.OpenFile("copy" + value, FileMode.Open)))
                    {
                        Assert.Equal(Enumerable.Repeat(value, 8), file.ReadBytes(100));
                    }
                }
            }
        }

        /// <summary>
        /// SafeDeleteFile deletes a file and SafeDeleteDirectory a tree with files and a subdirectory.
        /// </summary>
        [Fact]
        public void FilesAndTreesAreDeleted()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                store.CreateDirectory("tree/sub");
                store.CreateFile("tree/a.txt").Dispose();
                store.CreateFile("tree/sub/b").Dispose();
                store.CreateFile("c.txt").Dispose();
                IOHelper.SafeDeleteFile("c.txt", store);
                IOHelper.SafeDeleteDirectory("tree", store);
                Assert.False(store.FileExists("c.txt"));
                Assert.False(store.DirectoryExists("tree"));
            }
        }

        /// <summary>
        /// SafeSaveBitmap writes a JPEG of the bitmap's size; OpenPhoto decodes it whole or scaled down to fit with its ratio.
        /// </summary>
        [Fact]
        public void BitmapIsSavedAndOpened()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                IOHelper.SafeSaveBitmap("p.jpg", new WriteableBitmap(400, 200), store);
                WriteableBitmap whole = IOHelper.OpenPhoto("p.jpg", store);
                WriteableBitmap small = IOHelper.OpenPhoto("p.jpg", 100, 100, store);
                Assert.Equal(new[] { 400, 200, 100, 50 }, new[] { whole.PixelWidth, whole.PixelHeight, small.PixelWidth, small.PixelHeight });
            }
        }
    }

    /// <summary>
    /// Eight bytes of one value, whose first read waits until the other thread's first read is done.
    /// </summary>
    public class MeetingStream : MemoryStream
    {
        private readonly Barrier barrier;

        /// <summary>
        /// Eight bytes of the value; the first read meets the other reader at the barrier.
        /// </summary>
        public MeetingStream(byte value, Barrier barrier) : base(Enumerable.Repeat(value, 8).ToArray())
        {
            this.barrier = barrier;
        }

        /// <summary>
        /// Reads, then waits at the barrier after a read that gave bytes.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = base.Read(buffer, offset, count);
            if (read > 0)
            {
                this.barrier.SignalAndWait(TimeSpan.FromSeconds(10));
            }

            return read;
        }
    }

    /// <summary>
    /// ImageHelper saves, watermarks and combines bitmaps.
    /// </summary>
    public class ImageHelperTests : PhoneTest
    {
        /// <summary>
        /// SaveImage puts a JPEG of the bitmap under the name in the picture library.
        /// </summary>
        [Fact]
        public void SaveImagePutsJpegInLibrary()
        {
            string name = Guid.NewGuid().ToString();
            Assert.True(ImageHelper.SaveImage(new WriteableBitmap(30, 20), name));
            using (Stream image = new MediaLibrary().Pictures.Single(p => p.Name == name).GetImage())
            {
                Assert.Equal(0xFF, image.ReadByte());
                Assert.Equal(0xD8, image.ReadByte());
                image.Position = 0;
                WriteableBitmap bitmap = PictureDecoder.DecodeJpeg(image);
                Assert.Equal(new[] { 30, 20 }, new[] { bitmap.PixelWidth, bitmap.PixelHeight });
            }
        }

        /// <summary>
        /// CreateWaterMark returns a bitmap of the size the layout gives it.
        /// </summary>
        [Fact]
        public void WaterMarkIsMade()
        {
            WriteableBitmap mark = ImageHelper.CreateWaterMark(new WriteableBitmap(40, 30));
            Assert.Equal(new[] { 40, 30 }, new[] { mark.PixelWidth, mark.PixelHeight });
        }

        /// <summary>
        /// Null lists throw ArgumentNullException; empty or unequal lists ArgumentOutOfRangeException.
        /// </summary>
        [Fact]
        public void CombineRejectsBadLists()
        {
            List<WriteableBitmap> one = new List<WriteableBitmap> { new WriteableBitmap(1, 1) };
            List<WriteableBitmap> none = new List<WriteableBitmap>();
            Assert.Throws<ArgumentNullException>(() => ImageHelper.CombineImages(null, one));
            Assert.Throws<ArgumentNullException>(() => ImageHelper.CombineImages(one, null));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.CombineImages(none, none));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.CombineImages(one, one.Concat(one).ToList()));
        }

        /// <summary>
        /// One pair: same-ratio landscape stacks vertically, portrait or square goes side by side, different ratios stack vertically.
        /// </summary>
        [Theory]
        [InlineData(400, 300, 200, 150, 400, 600)]
        [InlineData(300, 400, 150, 200, 600, 400)]
        [InlineData(100, 100, 50, 50, 200, 100)]
        [InlineData(300, 400, 700, 300, 300, 529)]
        public void CombineOnePairByRatio(int bw, int bh, int aw, int ah, int width, int height)
        {
            WriteableBitmap combined = ImageHelper.CombineImages(
                new[] { new WriteableBitmap(bw, bh) }, new[] { new WriteableBitmap(aw, ah) });
            Assert.Equal(new[] { width, height }, new[] { combined.PixelWidth, combined.PixelHeight });
        }

        /// <summary>
        /// Several pairs make two lines as tall as the first before image, as wide as the before line.
        /// </summary>
        [Fact]
        public void CombineSeveralPairsInTwoLines()
        {
            WriteableBitmap[] before = { new WriteableBitmap(400, 300), new WriteableBitmap(300, 300), new WriteableBitmap(200, 100) };
            WriteableBitmap[] after = { new WriteableBitmap(10, 10), new WriteableBitmap(10, 10), new WriteableBitmap(10, 10) };
            WriteableBitmap combined = ImageHelper.CombineImages(before, after);
            Assert.Equal(new[] { 1300, 600 }, new[] { combined.PixelWidth, combined.PixelHeight });
        }
    }

    /// <summary>
    /// ImageCache keeps a fixed number of images by key.
    /// </summary>
    public class ImageCacheTests : PhoneTest
    {
        /// <summary>
        /// Past N images the oldest is dropped first.
        /// </summary>
        [Fact]
        public void OldestIsDropped()
        {
            ImageCache cache = new ImageCache(2);
            Image<byte> a = new Image<byte>(), b = new Image<byte>(), c = new Image<byte>();
            cache.SaveCacheImage(a, "a");
            cache.SaveCacheImage(b, "b");
            cache.SaveCacheImage(c, "c");
            Assert.Null(cache.GetCachedImage("a"));
            Assert.Same(b, cache.GetCachedImage("b"));
            Assert.Same(c, cache.GetCachedImage("c"));
        }

        /// <summary>
        /// Replacing a key keeps its slot, so it is still dropped first.
        /// </summary>
        [Fact]
        public void ReplacedKeyKeepsItsSlot()
        {
            ImageCache cache = new ImageCache(2);
            Image<byte> b = new Image<byte>(), again = new Image<byte>();
            cache.SaveCacheImage(new Image<byte>(), "a");
            cache.SaveCacheImage(b, "b");
            cache.SaveCacheImage(again, "a");
            Assert.Same(again, cache.GetCachedImage("a"));
            cache.SaveCacheImage(new Image<byte>(), "c");
            Assert.Null(cache.GetCachedImage("a"));
            Assert.Same(b, cache.GetCachedImage("b"));
        }
    }

    /// <summary>
    /// PhotoStreamConverter binds streams to bitmaps.
    /// </summary>
    public class PhotoStreamConverterTests : PhoneTest
    {
        /// <summary>
        /// A JPEG stream becomes a BitmapImage of its size; null or a string becomes null.
        /// </summary>
        [Fact]
        public void StreamBecomesBitmap()
        {
            PhotoStreamConverter converter = new PhotoStreamConverter();
            BitmapImage image = Assert.IsType<BitmapImage>(converter.Convert(Jpeg(40, 30), null, null, null));
            Assert.Equal(new[] { 40, 30 }, new[] { image.PixelWidth, image.PixelHeight });
            Assert.Null(converter.Convert(null, null, null, null));
            Assert.Null(converter.Convert("photo.jpg", null, null, null));
        }
    }

    /// <summary>
    /// Strings gives every text in English and in Simplified Chinese.
    /// </summary>
    public class StringsTests : PhoneTest
    {
        /// <summary>
        /// All 17 strings are non-empty in both cultures, and share_button differs between them.
        /// </summary>
        [Fact]
        public void EveryStringInBothCultures()
        {
            Strings resources = new LocalizedStrings().LocalizedResources;
            PropertyInfo[] properties = typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).ToArray();
            Assert.Equal(17, properties.Length);
            List<string> shares = new List<string>();
            try
            {
                foreach (string culture in new[] { "en", "zh-CN" })
                {
                    Strings.Culture = new CultureInfo(culture);
                    Assert.All(properties, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(resources))));
                    shares.Add(Strings.share_button);
                }
            }
            finally
            {
                Strings.Culture = null;
            }

            Assert.Equal(new[] { "Share", "分享" }, shares);
        }
    }
}
