/*
 * Wraps one image for a photo project, keeping its original bytes, an edited stream, a JPEG
 * thumbnail and a metadata stream. The original image is written to isolated storage under a
 * GUID-based file name, which is kept in fileName. Write and Read store only the project id, that
 * file name, the thumbnail and metadata bytes and the modified time, all through the nested
 * PhotoRaw contract. A photo restored by Read therefore has no OriginalStream until LoadOrigStream
 * reopens the stored file. A static hash cache lets FindPictureName match a stream against
 * pictures in the media library or save it there as a new picture.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Imaging;
using UIFramework.Common;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using System;
using UIFramework.Localization;

namespace UIFramework.Photo
{
    public class Photo : IPhotoProjectSerializer
    {
        internal string ProjectId { get; set; }

        /// <summary>
        /// Thumbnail size.
        /// </summary>
        public const double ThumbnailSize = 157;

        /// <summary>
        /// The original stream.
        /// </summary>
        public Stream OriginalStream { get; protected set; }

        /// <summary>
        /// The stream.
        /// </summary>
        public Stream Stream { get; set; }

        internal string fileName { get; set; }

        /// <summary>
        /// The thumbnail.
        /// </summary>
        public Stream Thumbnail { get; internal set; }

        /// <summary>
        /// The meta info.
        /// </summary>
        public Stream MetaStream { get; set; }

        /// <summary>
        /// Last modified.
        /// </summary>
        public long LastModified { get; internal set; }

        /// <summary>
        /// Value indicating whether this can be edited.
        /// </summary>
        public bool IsEditEligible
        {
            get
            {
                return this.eligibleToEdit;
            }
            set
            {
                this.eligibleToEdit = value;
            }
        }

        /// <summary>
        /// Starts as true, so a photo can be edited unless a caller clears IsEditEligible.
        /// </summary>
        private bool eligibleToEdit = true;

        #region Construct

        /// <summary>
        /// Empty constructor.
        /// </summary>
        internal Photo()
        {
        }

        /// <summary>
        /// In case for temp image.
        /// </summary>
        /// <param name="imageStream"></param>
        public Photo(Stream imageStream)
        {
            // A null stream leaves the photo empty, with no thumbnail and no ProjectId.
            if (imageStream == null) return;
            OriginalStream = imageStream;
            Thumbnail = GenerateThumbnail(OriginalStream);
            ProjectId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Scales the longer side to ThumbnailSize and keeps the aspect ratio. For example,
        /// 4000x3000 gives a width of 157 and a height of 157*3000/4000 = 117.75, which the int
        /// cast makes 117; 3000x4000 gives 117x157. The result is a MemoryStream left at the end of
        /// the written JPEG.
        /// </summary>
        private static Stream GenerateThumbnail(Stream stream)
        {
            if (stream == null) return null;
            var image = new BitmapImage() { CreateOptions = BitmapCreateOptions.None };
            image.SetSource(stream);
            var bmp = new WriteableBitmap(image);
            var mem = new MemoryStream();
            double thumbnailWidth, thumbnailHeight;
            if (bmp.PixelWidth >= bmp.PixelHeight)
            {
                thumbnailWidth = ThumbnailSize;
                thumbnailHeight = thumbnailWidth * bmp.PixelHeight / bmp.PixelWidth;
            }
            else
            {
                thumbnailHeight = ThumbnailSize;
                thumbnailWidth = thumbnailHeight * bmp.PixelWidth / bmp.PixelHeight;
            }
            bmp.SaveJpeg(mem, (int)thumbnailWidth, (int)thumbnailHeight, 0, Constant.JpegQuality);
            return mem;
        }

        /// <summary>
        /// Build thumbnail for projected photo.
        /// </summary>
        internal virtual void BuildThumbnail()
        {
            // Uses the edited Stream, not OriginalStream, so the thumbnail shows the current edit;
            // a null Stream gives a null Thumbnail.
            this.Thumbnail = GenerateThumbnail(this.Stream);
        }

        #endregion

        #region storage and restore
        /// <summary>
        /// Hashes the whole stream with SHA1 from position 0 and looks up the Base64 hash in the
        /// shared cache. On a miss it scans the media library, hashing only pictures whose length
        /// equals the stream's, and caches every hash it computes so later calls skip them. If
        /// nothing matches, the stream is saved to the library under a new "Face-" name, which is
        /// returned.
        /// </summary>
        private static string FindPictureName(Stream stream)
        {
            string picName = null;
            if (stream == null) return picName;
            stream.Position = 0;
            var sha = new SHA1Managed();
            string picHash = Convert.ToBase64String(sha.ComputeHash(stream));
            if (picStreamHashCache.ContainsKey(picHash))
                return picStreamHashCache[picHash];
            var library = new MediaLibrary();
            for (int i = 0; i < library.Pictures.Count; i++)
            {
                using (Stream imageStream = library.Pictures[i].GetImage())
                {
                    if (imageStream.Length == stream.Length)
                    {
                        imageStream.Position = 0;
                        string hash = Convert.ToBase64String(sha.ComputeHash(imageStream));
                        if (!picStreamHashCache.ContainsKey(hash))
                            picStreamHashCache.Add(hash, library.Pictures[i].Name);
                        if (hash == picHash)
                            return library.Pictures[i].Name;
                    }
                }
            }
            try
            {
                // Set before SavePicture, so an exception swallowed below still returns this
                // generated name.
                picName = "Face-" + Guid.NewGuid().ToString() + ".jpg";
                stream.Position = 0;
                library.SavePicture(picName, stream);
                if (!picStreamHashCache.ContainsKey(picHash))
                    picStreamHashCache.Add(picHash, picName);
            }
            catch (Exception) { }
            return picName;
        }
        /// <summary>
        /// Static and shared by every Photo: it maps a Base64 SHA1 hash to a media library picture
        /// name and is filled only by FindPictureName.
        /// </summary>
        private static Dictionary<string, string> picStreamHashCache = new Dictionary<string, string>();

        /// <summary>
        /// Needed after Read, which restores only the file name. If the stored file can't be read,
        /// the user sees a message and the thumbnail stands in for the original, so the result is
        /// false only when the thumbnail is null too.
        /// </summary>
        public bool LoadOrigStream()
        {
            OriginalStream = OpenPhoto(fileName);
            if (OriginalStream == null)
            {
                MessageBox.Show(Strings.photo_error_info);
                OriginalStream = Thumbnail;
            }
            return OriginalStream != null;
        }
        /// <summary>
        /// Copies the whole file into a MemoryStream so the isolated store can be disposed before
        /// returning. An empty name, an IsolatedStorageException or an ArgumentException gives
        /// null.
        /// </summary>
        protected static Stream OpenPhoto(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return null;
            Stream stream = null;
            IsolatedStorageFile media = null;
            try
            {
                media = IsolatedStorageFile.GetUserStoreForApplication();
                using (Stream file = media.OpenFile(fileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] bytes = new byte[file.Length];
                    file.Read(bytes, 0, bytes.Length);
                    stream = new MemoryStream(bytes);
                }
            }
            catch (IsolatedStorageException) { }
            catch (System.ArgumentException) { }
            finally
            {
                if (media != null)
                    media.Dispose();
            }
            return stream;
        }

        /// <summary>
        /// Serializes only what PhotoRaw holds; OriginalStream and Stream are not written, so the
        /// original must be saved with SaveOriginalPhotoToStorage.
        /// </summary>
        public virtual void Write(Stream stream, Photo photo)
        {
            var serializer = new DataContractSerializer(typeof(PhotoRaw));
            serializer.WriteObject(stream, new PhotoRaw(photo));
        }

        public virtual Photo Read(Stream stream)
        {
            var serializer = new DataContractSerializer(typeof(PhotoRaw));
            PhotoRaw raw = serializer.ReadObject(stream) as PhotoRaw;
            // A payload that isn't a PhotoRaw reads as null, and ToPhoto then returns null.
            return PhotoRaw.ToPhoto(raw);
        }

        /// <summary>
        /// Expects OriginalStream to be set. A name is created once, as "dir/&lt;guid&gt;.jpg", and
        /// reused afterwards; an existing file is never overwritten. The stream is copied from
        /// position 0, and its old position is restored even if the copy throws.
        /// </summary>
        public virtual void SaveOriginalPhotoToStorage(string storageDirectory, IsolatedStorageFile storage)
        {
            if (storage == null || string.IsNullOrEmpty(storageDirectory)) return;
            if (string.IsNullOrEmpty(fileName))
                fileName = this.GetStoragePhotoName(storageDirectory);
            if (!storage.FileExists(fileName))
            {
                long position = OriginalStream.Position;
                try
                {
                    OriginalStream.Position = 0;
                    IOHelper.SafeCopyStream(fileName, OriginalStream, storage);
                }
                finally { OriginalStream.Position = position; }
            }
        }

        public virtual void DeleteOriginalPhotoFromStorage()
        {
            DeletePhoto(fileName);
            // Clearing the name makes the next SaveOriginalPhotoToStorage create a new file name.
            fileName = null;
        }
        protected void DeletePhoto(string filename)
        {
            if (string.IsNullOrEmpty(filename)) return;
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                if (store.FileExists(filename))
                    IOHelper.SafeDeleteFile(filename, store);
            }
        }

        public string GetFileStorageName(string storageDirectory)
        {
            // For example, directory "proj" and ProjectId "abc" give "proj/abc.xml"; subclasses
            // change the extension by overriding FileExtension.
            return string.Format("{0}/{1}." + FileExtension, storageDirectory, ProjectId);
        }

        protected string GetStoragePhotoName(string storageDirectory)
        {
            return string.Format("{0}/{1}.jpg", storageDirectory, Guid.NewGuid());
        }

        [DataContract]
        public class PhotoRaw
        {
            [DataMember]
            public string ProjectId { get; set; }
            [DataMember]
            public string FileName { get; set; }
            [DataMember]
            public byte[] ThumbnailStream { get; set; }
            [DataMember]
            public byte[] MetaStream { get; set; }
            [DataMember]
            public long LastModified { get; set; }

            /// <summary>
            /// A null photo leaves every member at its default.
            /// </summary>
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Following disposed")]
            public PhotoRaw(Photo photo)
            {
                if (photo == null) return;
                this.FileName = photo.fileName;
                this.ProjectId = photo.ProjectId;
                this.LastModified = photo.LastModified;

                if (photo.Thumbnail != null)
                {
                    // Rewound so the whole thumbnail is read; afterwards the position is left at
                    // its end. Lengths above int.MaxValue do not fit the cast.
                    photo.Thumbnail.Position = 0;
                    ThumbnailStream = new BinaryReader(photo.Thumbnail).ReadBytes((int)photo.Thumbnail.Length);
                }

                if (photo.MetaStream != null)
                {
                    photo.MetaStream.Position = 0;
                    MetaStream = new BinaryReader(photo.MetaStream).ReadBytes((int)photo.MetaStream.Length);
                }
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "If result is null then disposed in the following")]
            [SuppressMessage("Microsoft.Reliability", "CA2202:Do not dispose objects multiple times", Justification = "If excepton occurs disposed at the first time")]
            public static Photo ToPhoto(PhotoRaw raw)
            {
                if (raw == null) return null;
                // Uses the empty constructor, so OriginalStream and Stream stay null and
                // LoadOrigStream or a caller must supply them.
                var photo = new Photo();
                photo.fileName = raw.FileName;
                photo.ProjectId = raw.ProjectId;
                photo.LastModified = raw.LastModified;
                if (raw.MetaStream != null)
                    photo.MetaStream = new MemoryStream(raw.MetaStream);
                if (raw.ThumbnailStream != null)
                    photo.Thumbnail = new MemoryStream(raw.ThumbnailStream);
                return photo;
            }
        }

        public virtual string FileExtension
        {
            get { return "xml"; }
        }

        #endregion
    }
}
