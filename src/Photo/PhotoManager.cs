using System;
using System.Collections.Generic;
using System.IO;

namespace UIFramework.Photo
{
    /// <summary>
    /// The photo manager which keeps the photo projects of one photo in storage and the one being
    /// edited
    /// </summary>
    public class PhotoManager
    {
        /// <summary>
        /// The directory of the isolated storage where the projects are kept
        /// </summary>
        private const string StorageDirectoryName = "Photos";

        private PhotoStorage storage;

        /// <summary>
        /// Lists the projects kept in storage.
        /// </summary>
        public PhotoManager()
        {
            this.storage = new PhotoStorage(StorageDirectoryName);
            this.Photos = this.storage.ReadPhotosFromStorage();
        }

        /// <summary>
        /// The projects in the order that the storage lists their files, then those added since
        /// </summary>
        public List<Photo> Photos { get; private set; }

        /// <summary>
        /// The project being edited
        /// </summary>
        public Photo ActivePhoto { get; protected set; }

        /// <summary>
        /// Add a project and store it
        /// </summary>
        /// <param name="photo"></param>
        public void AddPhoto(Photo photo)
        {
            this.Photos.Add(photo);
            this.Timestamp(photo);
        }

        /// <summary>
        /// Mark the project as modified now and store it
        /// </summary>
        /// <param name="photo"></param>
        public void Timestamp(Photo photo)
        {
            photo.LastModified = DateTime.Now.Ticks;
            this.storage.SaveToStorage(photo);
        }

        /// <summary>
        /// Begin editing a new project of the photo; a null stream leaves nothing active.
        /// </summary>
        /// <param name="imageStream"></param>
        public virtual void BeginEditNewPhoto(Stream imageStream)
        {
            if (imageStream == null)
            {
                this.ActivePhoto = null;
                return;
            }

            Photo photo = new Photo(imageStream);

            this.AddPhoto(photo);
            this.BeginEditPhoto(photo);
        }

        /// <summary>
        /// Begin editing photo
        /// </summary>
        /// <param name="photo"></param>
        public virtual void BeginEditPhoto(Photo photo)
        {
            if (photo == null)
            {
                this.ActivePhoto = null;
                return;
            }

            // Projects read from storage hold only the file name of their original.
            if (photo.OriginalStream == null)
            {
                photo.LoadOrigStream();
            }

            this.ActivePhoto = photo;
        }
    }
}
