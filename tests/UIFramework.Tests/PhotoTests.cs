using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows.Media.Imaging;
using Microsoft.Phone;
using Microsoft.Phone.Shell;
using UIFramework.Common;
using UIFramework.Framework;
using UIFramework.Photo;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// Helpers of the photo tests: image sizes, the files under "Photos" and the two-photo mode.
    /// </summary>
    public abstract class PhotoTest : PhoneTest
    {
        /// <summary>
        /// The directory of PhotoManager's projects.
        /// </summary>
        protected const string StorageDirectory = "Photos";

        /// <summary>
        /// Asserts that the stream, read from its start, is a JPEG of the size.
        /// </summary>
        protected static void AssertJpeg(int width, int height, Stream stream)
        {
            stream.Position = 0;
            WriteableBitmap bitmap = PictureDecoder.DecodeJpeg(stream);
            Assert.Equal(new[] { width, height }, new[] { bitmap.PixelWidth, bitmap.PixelHeight });
        }

        /// <summary>
        /// The names of the files under "Photos" that match the pattern.
        /// </summary>
        protected static string[] Files(string pattern)
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                return store.GetFileNames(StorageDirectory + "/" + pattern);
            }
        }

        /// <summary>
        /// The name of the project's file under "Photos".
        /// </summary>
        protected static string Name(Photo.Photo photo)
        {
            return Path.GetFileName(photo.GetFileStorageName(StorageDirectory));
        }

        /// <summary>
        /// A one-photo project of a 400x300 JPEG, stored while the type is Single.
        /// </summary>
        protected static Photo.Photo StoreSingle()
        {
            PhotoManager manager = new PhotoManager();
            manager.BeginEditNewPhoto(Jpeg(400, 300));
            return manager.ActivePhoto;
        }

        /// <summary>
        /// Runs the action with the project type TwoPhotos, then puts Single back.
        /// </summary>
        protected static void InTwoPhotos(Action action)
        {
            Framework.AppContext.Current.PhotoProjectType = PhotoProjectType.TwoPhotos;
            try
            {
                action();
            }
            finally
            {
                Framework.AppContext.Current.PhotoProjectType = PhotoProjectType.Single;
            }
        }
    }

    /// <summary>
    /// Jobs of the managers: storing, listing and opening projects of one or two photos.
    /// </summary>
    public class PhotoProjectTests : PhotoTest
    {
        /// <summary>
        /// Job 1: a one-photo project is stored, listed again, opened with its original and expired.
        /// </summary>
        [Fact]
        public void OnePhotoProjectIsStoredListedOpenedAndExpired()
        {
            PhotoManager manager = new PhotoManager();
            manager.BeginEditNewPhoto(Jpeg(400, 300));

            Photo.Photo photo = manager.ActivePhoto;
            Assert.Same(photo, Assert.Single(manager.Photos));
            AssertJpeg(157, 117, photo.Thumbnail);
            Assert.Equal(new[] { Name(photo) }, Files("*.xml"));
            Assert.Single(Files("*.jpg"));

            PhotoManager next = new PhotoManager();
            Photo.Photo listed = Assert.Single(next.Photos);
            Assert.Equal(photo.LastModified, listed.LastModified);
            AssertJpeg(157, 117, listed.Thumbnail);
            next.BeginEditPhoto(listed);
            Assert.Same(listed, next.ActivePhoto);
            AssertJpeg(400, 300, listed.OriginalStream);

            new PhotoStorage(StorageDirectory).ExpirePhotos(next.Photos);
            Assert.Empty(Files("*"));
        }

        /// <summary>
        /// Job 2: a two-photo project is edited, stored as .b.xml and opened with both originals.
        /// </summary>
        [Fact]
        public void TwoPhotoProjectIsEditedStoredAndOpened()
        {
            InTwoPhotos(() =>
            {
                BiPhotoManager manager = new BiPhotoManager();
                manager.BeginEditNewPhoto(Jpeg(400, 300));
                BiPhotoProject project = Assert.IsType<BiPhotoProject>(manager.ActivePhoto);
                project.Stream = Jpeg(400, 300);
                project.AddBiPhoto(Jpeg(200, 100));
                AssertJpeg(157, 157, project.Thumbnail);

                Stream original2 = project.OriginalStream2;
                manager.EditBiPhoto(new WriteableBitmap(60, 40));
                Assert.Same(original2, project.OriginalStream2);
                AssertJpeg(60, 40, project.Stream2);
                Assert.EndsWith(".b.xml", Name(project));
                Assert.Equal(new[] { Name(project) }, Files("*.xml"));
                Assert.Equal(2, Files("*.jpg").Length);

                BiPhotoManager next = new BiPhotoManager();
                BiPhotoProject listed = Assert.IsType<BiPhotoProject>(Assert.Single(next.Photos));
                Assert.True(listed.HasAnotherPhoto);
                next.BeginEditPhoto(listed);
                AssertJpeg(400, 300, listed.OriginalStream);
                AssertJpeg(200, 100, listed.OriginalStream2);
            });
        }

        /// <summary>
        /// Job 3: the project active at Persistence.Save is opened again at the next start.
        /// </summary>
        [Fact]
        public void PersistenceReopensTheActiveProjectAtTheNextStart()
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo instance = typeof(Persistence).GetField("instance", flags);
            try
            {
                Persistence persistence = Persistence.Load();
                persistence.PhotoManager.BeginEditNewPhoto(Jpeg(400, 300));
                Photo.Photo photo = persistence.PhotoManager.ActivePhoto;
                persistence.Save();
                Assert.Equal(Name(photo), PhoneApplicationService.Current.State["activeprojectid"] + ".xml");

                instance.SetValue(null, null);
                Photo.Photo active = Persistence.Load().PhotoManager.ActivePhoto;
                Assert.NotNull(active);
                Assert.NotSame(photo, active);
                Assert.Equal(photo.LastModified, active.LastModified);
                AssertJpeg(400, 300, active.OriginalStream);
            }
            finally
            {
                instance.SetValue(null, null);
            }
        }
    }

    /// <summary>
    /// Rules of BiPhotoProject for replacing and dropping a photo by its index.
    /// </summary>
    public class BiPhotoProjectTests : PhotoTest
    {
        /// <summary>
        /// SetPhoto replaces only the first photo of a one-photo project and drops its meta stream.
        /// </summary>
        [Fact]
        public void SetPhotoReplacesOnlyAPhotoThatExists()
        {
            BiPhotoProject project = new BiPhotoProject(Jpeg(400, 300));
            Stream original = project.OriginalStream;
            project.MetaStream = new MemoryStream(new byte[] { 1 });

            foreach (int index in new[] { 2, 0, 3 })
            {
                project.SetPhoto(Jpeg(200, 100), index);
                Assert.False(project.HasAnotherPhoto);
                Assert.Same(original, project.OriginalStream);
                Assert.Null(project.OriginalStream2);
                Assert.NotNull(project.MetaStream);
            }

            Stream first = Jpeg(300, 200);
            project.SetPhoto(first, 1);
            Assert.Same(first, project.OriginalStream);
            Assert.Same(first, project.Stream);
            Assert.Null(project.MetaStream);
            AssertJpeg(157, 104, project.Thumbnail);
        }

        /// <summary>
        /// SetPhoto replaces either photo of a new two-photo project and builds its thumbnail from
        /// streams that the project has read before.
        /// </summary>
        [Fact]
        public void SetPhotoReplacesEitherPhotoOfANewTwoPhotoProject()
        {
            InTwoPhotos(() =>
            {
                BiPhotoManager manager = new BiPhotoManager();
                manager.BeginEditNewPhoto(Jpeg(400, 300));
                BiPhotoProject project = Assert.IsType<BiPhotoProject>(manager.ActivePhoto);
                project.AddBiPhoto(Jpeg(200, 100));

                project.SetPhoto(Jpeg(300, 200), 1);
                project.SetPhoto(Jpeg(100, 50), 2);
                AssertJpeg(300, 200, project.OriginalStream);
                AssertJpeg(100, 50, project.OriginalStream2);
                AssertJpeg(157, 157, project.Thumbnail);
            });
        }

        /// <summary>
        /// ReducePhoto drops the photo of its index, with its file, and keeps the other first, with
        /// its own thumbnail; a second photo added after it is stored anew.
        /// </summary>
        [Fact]
        public void ReducePhotoKeepsTheOtherPhotoInTheFirstSlot()
        {
            BiPhotoProject project = StoreTwo();
            project.ReducePhoto(0);
            Assert.True(project.HasAnotherPhoto);
            Stream second = project.OriginalStream2;
            project.ReducePhoto(1);
            Assert.False(project.HasAnotherPhoto);
            Assert.Same(second, project.OriginalStream);
            Assert.Same(second, project.Stream);
            Assert.Null(project.OriginalStream2);
            Assert.Null(project.Stream2);
            AssertStoredJpeg(200, 100);
            AssertJpeg(157, 78, project.Thumbnail);

            // A new second photo is stored beside the kept one.
            project.AddBiPhoto(Jpeg(100, 50));
            new PhotoStorage(StorageDirectory).SaveToStorage(project);
            Assert.Equal(2, Files("*.jpg").Length);

            project.DeleteOriginalPhotoFromStorage();
            project = StoreTwo();
            Stream first = project.OriginalStream;
            project.ReducePhoto(2);
            Assert.False(project.HasAnotherPhoto);
            Assert.Same(first, project.OriginalStream);
            Assert.Null(project.OriginalStream2);
            Assert.Null(project.Stream2);
            AssertStoredJpeg(400, 300);
            AssertJpeg(157, 117, project.Thumbnail);
        }

        /// <summary>
        /// A stored project of a 400x300 and a 200x100 photo.
        /// </summary>
        private static BiPhotoProject StoreTwo()
        {
            BiPhotoProject project = new BiPhotoProject(Jpeg(400, 300));
            project.Stream = Jpeg(400, 300);
            project.AddBiPhoto(Jpeg(200, 100));
            new PhotoStorage(StorageDirectory).SaveToStorage(project);
            Assert.Equal(2, Files("*.jpg").Length);
            return project;
        }

        /// <summary>
        /// Asserts that the one original left under "Photos" is a JPEG of the size.
        /// </summary>
        private static void AssertStoredJpeg(int width, int height)
        {
            string name = StorageDirectory + "/" + Assert.Single(Files("*.jpg"));
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            using (Stream file = store.OpenFile(name, FileMode.Open))
            {
                AssertJpeg(width, height, file);
            }
        }
    }

    /// <summary>
    /// Rules of PhotoFileReader: which serializer reads a file, and when a project is converted.
    /// </summary>
    public class PhotoFileReaderTests : PhotoTest
    {
        /// <summary>
        /// Job 2: in TwoPhotos mode a one-photo project is read as a BiPhotoProject and stored so.
        /// </summary>
        [Fact]
        public void OnePhotoProjectIsConvertedInTwoPhotosMode()
        {
            Photo.Photo photo = StoreSingle();
            InTwoPhotos(() =>
            {
                BiPhotoManager manager = new BiPhotoManager();
                BiPhotoProject listed = Assert.IsType<BiPhotoProject>(Assert.Single(manager.Photos));
                Assert.False(listed.HasAnotherPhoto);
                Assert.Equal(photo.LastModified, listed.LastModified);
                Assert.Equal(Path.ChangeExtension(Name(photo), "b.xml"), Name(listed));
                Assert.Contains(Name(listed), Files("*.xml"));
                manager.BeginEditPhoto(listed);
                AssertJpeg(400, 300, listed.OriginalStream);
            });
        }

        /// <summary>
        /// A converted project is listed once at the next read, and its old .xml file is deleted.
        /// </summary>
        [Fact]
        public void ConvertedProjectIsListedOnceAtTheNextRead()
        {
            StoreSingle();
            InTwoPhotos(() =>
            {
                Assert.Single(new BiPhotoManager().Photos);
                Photo.Photo listed = Assert.Single(new BiPhotoManager().Photos);
                Assert.Equal(new[] { Name(listed) }, Files("*.xml"));
            });
        }

        /// <summary>
        /// A one-photo project whose file name ends in "b.xml" is read as a one-photo project.
        /// </summary>
        [Fact]
        public void FileNameEndingInBXmlIsReadAsOnePhoto()
        {
            Photo.Photo photo = StoreSingle();
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                string renamed = "00000000-0000-0000-0000-00000000000b.xml";
                store.MoveFile(StorageDirectory + "/" + Name(photo), StorageDirectory + "/" + renamed);
            }

            Photo.Photo listed = Assert.IsType<Photo.Photo>(Assert.Single(new PhotoManager().Photos));
            Assert.Equal(photo.LastModified, listed.LastModified);
        }

        /// <summary>
        /// A file of an unknown extension is refused.
        /// </summary>
        [Fact]
        public void UnknownExtensionIsRefused()
        {
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                PhotoFileReader reader = new PhotoFileReader(new PhotoStorage(StorageDirectory));
                Assert.Throws<InvalidOperationException>(() => reader.Read(store, "x.txt"));
            }
        }
    }
}
