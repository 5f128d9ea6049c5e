/*
 * Keeps each photo's settings file in one isolated-storage directory and handles reading, saving
 * and deleting. A photo names its own settings file with GetFileStorageName and serializes itself
 * with Write, while reads go through a PhotoFileReader bound to this storage. Every method opens
 * the user store and disposes it before returning. Isolated-storage errors while expiring or
 * saving are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using UIFramework.Common;
using System.Xml.Schema;
using System.Windows;
using SocialNetwork;
using SocialNetwork.Common;

namespace UIFramework.Photo
{
    /// <summary>
    /// The storage for photo
    /// </summary>
    public class PhotoStorage
    {
        private PhotoFileReader defaultFileReader;

        public PhotoStorage(string directory)
        {
            // Every storage path is formed by prefixing this directory.
            if (String.IsNullOrEmpty(directory))
            {
                throw new InvalidOperationException("Null directory in photo storage");
            }

            this.StorageDirectory = directory;
            this.defaultFileReader = new PhotoFileReader(this);
        }

        /// <summary>
        /// The directory where the serialization files are stored
        /// </summary>
        public string StorageDirectory
        {
            get;
            private set;
        }

        /// <summary>
        /// Read photos from local isolated storage
        /// </summary>
        /// <returns></returns>
        public List<Photo> ReadPhotosFromStorage()
        {
            List<Photo> photos = new List<Photo>();
            
            using (IsolatedStorageFile storage = IOHelper.GetUserStore())
            {
                // On a first run, the directory is created and the result is empty.
                if (!storage.DirectoryExists(this.StorageDirectory))
                {
                    IOHelper.SafeCreateDirectory(this.StorageDirectory, storage);
                    return photos;
                }

                // BiPhotoProject files end in "b.xml", so this single pattern picks up both
                // one-photo and two-photo settings files.
                string[] fileNames = IOHelper.SafeGetFileNames(this.StorageDirectory + "/*.xml", storage);
                if(fileNames == null || fileNames.Length == 0)
                {
                    return photos;
                }

                foreach (string fileName in fileNames)
                {
                    Photo photo = defaultFileReader.Read(storage, fileName);
                    // Files the reader cannot turn into a photo are skipped.
                    if (photo != null)
                    {
                        photos.Add(photo);
                    }
                }
            }

            return photos;
        }

        /// <summary>
        /// Remove photos 
        /// </summary>
        /// <param name="photos"></param>
        public void ExpirePhotos(List<Photo> photos)
        {
            if (photos == null)
            {
                return;
            }

            using (IsolatedStorageFile storage = IOHelper.GetUserStore())
            {
                // If the existence check throws, the error is ignored and deletion goes ahead.
                try
                {
                    if (!storage.DirectoryExists(this.StorageDirectory))
                    {
                        return;
                    }
                }
                catch (IsolatedStorageException)
                {
                }

                foreach (Photo item in photos)
                {
                    string filename = item.GetFileStorageName(this.StorageDirectory);
                    // An error on one photo moves on to the next. If deleting the settings file
                    // throws, that photo's original images are left in place.
                    try
                    {
                        if (storage.FileExists(filename))
                        {
                            IOHelper.SafeDeleteFile(filename, storage);
                        }

                        item.DeleteOriginalPhotoFromStorage();
                    }
                    catch (IsolatedStorageException)
                    {}
                }
            }
        }

        /// <summary>
        /// Save photo to storage
        /// </summary>
        /// <param name="photo"></param>
        public void SaveToStorage(Photo photo)
        {
            if (photo == null)
            {
                return;
            }

            using (IsolatedStorageFile storage = IOHelper.GetUserStore())
            {
                try
                {
                    if (!storage.DirectoryExists(this.StorageDirectory))
                    {
                        storage.CreateDirectory(this.StorageDirectory);
                    }

                    // Originals are saved first so their file names are assigned, for example
                    // fileName2 in BiPhotoProject, before Write records them in the settings.
                    photo.SaveOriginalPhotoToStorage(this.StorageDirectory, storage);
                    
                    string targetFile = photo.GetFileStorageName(this.StorageDirectory);

                    if (storage.FileExists(targetFile))
                    {
                        IOHelper.SafeDeleteFile(targetFile, storage);
                    }

                    using (IsolatedStorageFileStream fileStream = storage.CreateFile(targetFile))
                    {
                        // Write is called on the photo itself, so the serializer matches its
                        // runtime type.
                        photo.Write(fileStream, photo);
                    }
                }
                catch (IsolatedStorageException)
                {}
            }
        }

        /// <summary>
        /// Get a new storage name for a photo
        /// </summary>
        /// <returns></returns>
        private string GetStoragePhotoName()
        {
            // A new GUID gives each name its own value, for example "directory/<guid>.jpg".
            return string.Format("{0}/{1}.jpg", this.StorageDirectory, Guid.NewGuid());
        }
    }
}
