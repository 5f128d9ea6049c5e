using System.IO;
using System.IO.IsolatedStorage;

namespace UIFramework.Photo
{ 
    /// <summary>
    /// Turns a Photo into a stream and back, and keeps the original photo in isolated storage under
    /// a directory the caller supplies. Read is expected to accept what Write produced.
    /// </summary>
    internal interface IPhotoProjectSerializer
    {
        /// <summary>
        /// Gets the file extension.
        /// </summary>
        /// <value>The file extension.</value>
        string FileExtension { get; }

        /// <summary>
        /// Writes the project to the supplied stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="photo">The project.</param>
        void Write(Stream stream, Photo photo);

        /// <summary>
        /// Reads the project from the supplied stream.
        /// </summary>
        /// <param name="stream">The stream from which to read.</param>
        /// <returns>The project which was serialized in the supplied stream.</returns>
        Photo Read(Stream stream);

        /// <summary>
        /// Gets the name of the file storage.
        /// </summary>
        /// <param name="storageDirectory">The storage directory.</param>
        /// <returns></returns>
        string GetFileStorageName(string storageDirectory);

        /// <summary>
        /// Saves the original photo to the storage.
        /// </summary>
        /// <param name="storageDirectory">The storage directory.</param>
        /// <param name="storage">The storage.</param>
        void SaveOriginalPhotoToStorage(string storageDirectory, IsolatedStorageFile storage);

        /// <summary>
        /// Deletes the original photo from storage.
        /// </summary>
        void DeleteOriginalPhotoFromStorage();
    }
}
