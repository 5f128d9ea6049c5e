using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using UIFramework.Common;

namespace UIFramework.Photo
{
    /// <summary>
    /// The photo project which contains two photos
    /// </summary>
    public class BiPhotoProject : Photo
    {
        /// <summary>
        /// The second photo
        /// </summary>
        /// <remarks>
        /// The photo that takes the following operations
        /// 1. Take a photo/Photo from camera roll via camara or camcorder
        /// 2. Retrieve original photo from first photo
        /// 3. Retrieve a edited photo from the first photo
        /// 4. Retrieve black and white photo from the first photo
        /// </remarks>
        private string fileName2;

        /// <summary>
        /// Check if the photo has another photo
        /// </summary>
        public bool HasAnotherPhoto { get; private set; }
        
        /// <summary>
        /// The original version of the second photo
        /// </summary>
        public Stream OriginalStream2 { get; private set; }

        /// <summary>
        /// The non-destructive version of the second photo
        /// </summary>
        public Stream Stream2 { get; internal set; }
        /// <summary>
        /// Used by ConvertFrom and ToPhoto, which set every field through initializers;
        /// HasAnotherPhoto stays false until set.
        /// </summary>
        public BiPhotoProject()
        {
        }
        /// <summary>
        /// A new project always starts with one photo; AddBiPhoto turns it into a two-photo
        /// project.
        /// </summary>
        public BiPhotoProject(Stream imageStream) : base(imageStream)
        {
            this.HasAnotherPhoto = false;
        }

        /// <summary>
        /// Set the original stream for second photo
        /// </summary>
        /// <param name="imageStream"></param>
        public void AddBiPhoto(Stream imageStream)
        {
            if (imageStream == null)
            {
                return;
            }

            // OriginalStream2 and Stream2 share one stream object until an edit assigns a new
            // Stream2, so the original stays available for reverting.
            this.HasAnotherPhoto = true;

            this.OriginalStream2 = imageStream;
            this.Stream2 = imageStream;

            // BuildThumbnail falls back to the first original when the first photo has no working
            // stream, as in a project loaded from storage.
            BuildThumbnail();
        }

        /// <summary>
        /// Set the photo stream by index
        /// </summary>
        /// <param name="imageStream"></param>
        /// <param name="index"></param>
        public void SetPhoto(Stream imageStream, int index)
        {
            if(index == -1)
            {
                return;
            }

            if (imageStream == null)
            {
                return;
            }

            // Indexes are 1-based: 1 is the first photo and 2 is the second. Any other value is
            // ignored.
            if (index != 1 && index != 2)
            {
                return;
            }

            if (index == 1)
            {
                this.OriginalStream = imageStream;
                // Clearing the file name makes the next save store the new stream under a fresh
                // name instead of keeping the old file.
                this.fileName = null;
                this.Stream = imageStream;
                // Replacing either photo discards MetaStream for the whole project.
                this.MetaStream = null;
                BuildThumbnail();
            }

            // Index 2 is ignored while the project holds only one photo.
            if (index == 2 && this.HasAnotherPhoto)
            {
                this.OriginalStream2 = imageStream;
                // With fileName2 empty, SaveOriginalPhotoToStorage picks a new name and copies the
                // new original.
                this.fileName2 = null;
                this.Stream2 = imageStream;
                this.MetaStream = null;
                BuildThumbnail();
            }
        }

        /// <summary>
        /// Revert the second photo if it has been edit
        /// </summary>
        /// <param name="index">the photo index which should be reduced</param>
        /// <remarks>
        /// For example, if user has swapped photo and finally he thinks the first one is more suitable, he could pick the first photo and press ensure when the two photo are in swap state, then he photo will be reduce to the first one.
        /// This way will be do by pass the second index.
        /// </remarks>
        public void ReducePhoto(int index)
        {
            // The index names the photo to drop. The photo that remains always ends up in the
            // first slot.
            if(!this.HasAnotherPhoto)
            {
                return;
            }

            if (index != 1 && index != 2)
            {
                return;
            }

            this.HasAnotherPhoto = false;
            
            if (index == 1)
            {
                // The first file must be deleted before fileName is overwritten with the second
                // photo's name, or its path would be lost.
                DeletePhoto(this.fileName);
                this.OriginalStream = this.OriginalStream2;
                this.Stream = this.Stream2;
                this.fileName = this.fileName2;
            }
            else
            {
                DeletePhoto(this.fileName2);
            }

            // The name is cleared too, so a second photo added later is stored under a new name.
            this.fileName2 = null;
            this.OriginalStream2 = null;
            this.Stream2 = null;

            // The project now holds one photo, so its thumbnail is rebuilt from that photo alone,
            // from the start of its stream, or of its original when it has no working stream.
            if (this.Stream == null)
            {
                this.Stream = this.OriginalStream;
            }

            if (this.Stream != null)
            {
                this.Stream.Position = 0;
                BuildThumbnail();
            }
        }

        /// <summary>
        /// Convert photo to bi photo
        /// </summary>
        /// <param name="photo"></param>
        /// <returns></returns>
        public static BiPhotoProject ConvertFrom(Photo photo)
        {
            if (photo == null)
            {
                return null;
            }

            // The copy shares the same stream objects as photo. MetaStream is not carried over.
            return new BiPhotoProject()
                   {
                       HasAnotherPhoto = false,
                       OriginalStream = photo.OriginalStream,
                       Stream = photo.Stream,
                       Thumbnail = photo.Thumbnail,
                       fileName = photo.fileName,
                       ProjectId = photo.ProjectId,
                       LastModified = photo.LastModified
                   };
        }

        /// <summary>
        /// Build the thumbnail with two photos or one in the base class
        /// </summary>
        internal override void BuildThumbnail()
        {
            if (!this.HasAnotherPhoto)
            {
                base.BuildThumbnail();
                return;
            }

            // Unedited photos have no working stream, so the thumbnail falls back to the
            // originals.
            if (this.Stream == null)
            {
                this.Stream = this.OriginalStream;
            }

            if (Stream2 == null)
            {
                Stream2 = OriginalStream2;
            }

            this.Thumbnail = GenerateThumbnail(this.Stream, this.Stream2);
        }

        /// <summary>
        /// Load the file stream for second photo
        /// </summary>
        /// <returns></returns>
        public bool LoadBiOrigStream()
        {
            // Projects read from storage hold only file names, so the second original is opened
            // here. If it cannot be opened, the project drops back to a single photo.
            this.OriginalStream2 = Photo.OpenPhoto(this.fileName2);
            if (this.OriginalStream2 == null)
            {
                this.HasAnotherPhoto = false;
            }

            return this.OriginalStream2 != null;
        }

        private static Stream GenerateThumbnail(Stream stream1, Stream stream2)
        {
            if (stream1 == null || stream2 == null)
            {
                return null;
            }

            // The project may have read either stream to its end before, so both are decoded from
            // their start.
            stream1.Position = 0;
            stream2.Position = 0;

            // The two images are stacked vertically at 157 x 78.5 each, which gives a 157 x 157
            // square (78.5 * 2 = 157).
            StackPanel panel = new StackPanel();
            Image image1 = new Image();
            image1.Width = ThumbnailSize;
            image1.Height = 78.5;
            image1.Stretch = Stretch.UniformToFill;
            panel.Children.Add(image1);

            Image image2 = new Image();
            image2.Width = ThumbnailSize;
            image2.Height = 78.5;
            image2.Stretch = Stretch.UniformToFill;
            panel.Children.Add(image2);

            BitmapImage bitmap1 = new BitmapImage();
            bitmap1.SetSource(stream1);
            image1.Source = new WriteableBitmap(bitmap1);

            BitmapImage bitmap2 = new BitmapImage();
            bitmap2.SetSource(stream2);
            image2.Source = new WriteableBitmap(bitmap2);
            
            panel.UpdateLayout();

            // The panel is never in the visual tree, so it must be measured and arranged by hand
            // before WriteableBitmap can render it.
            panel.Measure(new System.Windows.Size(ThumbnailSize, ThumbnailSize));
            panel.Arrange(new System.Windows.Rect(0, 0, panel.DesiredSize.Width, panel.DesiredSize.Height));

            WriteableBitmap writeBmp = new WriteableBitmap(panel, null);

            MemoryStream ms = new MemoryStream();
            // JPEG quality is 95. The returned MemoryStream is left positioned at its end, so
            // readers must rewind it first.
            writeBmp.SaveJpeg(ms, (int)ThumbnailSize, (int)ThumbnailSize, 0, Constant.JpegQuality);
          
            return ms;
        }

        #region Serialization

        [DataContract]
        public class BiPhotoRaw : Photo.PhotoRaw
        {
            [DataMember]
            public string FileName2 { get; set; }
            [DataMember]
            public bool HasAnotherPhoto { get; set; }

            public BiPhotoRaw(BiPhotoProject photo) : base(photo)
            {
                if (photo == null)
                {
                    return;
                }

                // An empty second file name is left as null in the serialized form.
                if (!String.IsNullOrEmpty(photo.fileName2))
                {
                    FileName2 = photo.fileName2;
                }

                HasAnotherPhoto = photo.HasAnotherPhoto;
            }

            public static Photo ToPhoto(BiPhotoRaw raw)
            {
                if (raw == null)
                {
                    return null;
                }

                // Only names and byte arrays are restored here. The original photo streams are
                // opened later through LoadBiOrigStream and the base class.
                BiPhotoProject photo = new BiPhotoProject();
                photo.fileName = raw.FileName;
                photo.ProjectId = raw.ProjectId;
                photo.LastModified = raw.LastModified;

                photo.fileName2 = raw.FileName2;
                photo.HasAnotherPhoto = raw.HasAnotherPhoto;

                if (raw.MetaStream != null)
                {
                    photo.MetaStream = new MemoryStream(raw.MetaStream);
                }
                if (raw.ThumbnailStream != null)
                {
                    photo.Thumbnail = new MemoryStream(raw.ThumbnailStream);
                }

                return photo;
            }
        }

        public override string FileExtension
        {
            // The extension ends in ".xml", so PhotoStorage's "*.xml" listing finds two-photo
            // projects as well as single ones.
            get { return "b.xml"; }
        }

        /// <summary>
        /// Write photo settings to stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="photo"></param>
        public override void Write(Stream stream, Photo photo)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(BiPhotoProject.BiPhotoRaw));
            // This serializes the photo argument, not this instance.
            serializer.WriteObject(stream, new BiPhotoProject.BiPhotoRaw(photo as BiPhotoProject));
        }

        /// <summary>
        /// Read photo from stream
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public override Photo Read(Stream stream)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(BiPhotoProject.BiPhotoRaw));
            // If the stream holds some other type, the cast gives null and ToPhoto returns null.
            BiPhotoProject.BiPhotoRaw raw = serializer.ReadObject(stream) as BiPhotoProject.BiPhotoRaw;

            return BiPhotoProject.BiPhotoRaw.ToPhoto(raw);
        }

        #endregion Serialization

        #region Storages

        /// <summary>
        /// Save original photo stream to storage
        /// </summary>
        /// <param name="storageDirectory"></param>
        /// <param name="storage"></param>
        public override void SaveOriginalPhotoToStorage(string storageDirectory, IsolatedStorageFile storage)
        {
            if (storage == null || String.IsNullOrEmpty(storageDirectory))
            {
                return;
            }

            base.SaveOriginalPhotoToStorage(storageDirectory, storage);

            // A name is assigned only once. Existing files are never rewritten, so a replaced
            // photo must first have its name cleared, as SetPhoto does.
            if (this.HasAnotherPhoto && String.IsNullOrEmpty(this.fileName2))
            {
                this.fileName2 = GetStoragePhotoName(storageDirectory);
            }

            if (this.HasAnotherPhoto && !storage.FileExists(this.fileName2))
            {
                // The stream position is restored afterwards so other readers of OriginalStream2
                // are not left at its end.
                long originalPosition = OriginalStream2.Position;
                try
                {
                    OriginalStream2.Position = 0;
                    IOHelper.SafeCopyStream(this.fileName2, OriginalStream2, storage);
                }
                finally
                {
                    OriginalStream2.Position = originalPosition;
                }
            }
        }

        /// <summary>
        /// Delete original photo stream from storage
        /// </summary>
        public override void DeleteOriginalPhotoFromStorage()
        {
            base.DeleteOriginalPhotoFromStorage();

            DeletePhoto(fileName2);
            // Clearing the name makes a later save allocate a new file.
            fileName2 = null;
        }
        #endregion Storages
    }
}
