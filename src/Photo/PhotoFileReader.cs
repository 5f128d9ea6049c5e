/*
 * Loads a photo project from an isolated-storage directory, picking one of two serializers by the
 * file's extension. When the app is in two-photo mode, an older one-photo file is read, converted
 * to a BiPhotoProject and saved through PhotoStorage, and it is deleted on a later read once its
 * converted counterpart exists. Failed or empty reads yield null rather than an exception.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace UIFramework.Photo
{
    public class PhotoFileReader
    {
        /// <summary>
        /// Both serializers are static, so every reader instance shares them, and their
        /// FileExtension values drive all the name matching below.
        /// </summary>
        private static IPhotoProjectSerializer photoSerializer = new Photo();
        private static IPhotoProjectSerializer biPhotoSerializer = new BiPhotoProject();
        private PhotoStorage storage;

        public PhotoFileReader(PhotoStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Matches exactly one serializer; an unmatched extension, including null, throws
        /// InvalidOperationException.
        /// </summary>
        private static IPhotoProjectSerializer GetSerializer(string fileExtension)
        {
            if (photoSerializer.FileExtension == fileExtension)
                return photoSerializer;
            if (biPhotoSerializer.FileExtension == fileExtension)
                return biPhotoSerializer;

            throw new InvalidOperationException("Unsupported file extension");
        }
        
        public Photo Read(IsolatedStorageFile iStorage, string fileName)
        {
            if (iStorage == null)
                return null;

            string fileExtension = GetFileExtension(fileName);
            string convertedFileName;

            // A non-latest file with a converted sibling of the same base name has already been
            // migrated, so only cleanup remains.
            if (!IsLatestExtension(fileExtension))
            {
                // the file was already converted, so the old one is deleted
                convertedFileName = ReplaceFileExtension(fileName, photoSerializer.FileExtension, biPhotoSerializer.FileExtension);
                if (iStorage.FileExists(storage.StorageDirectory + "/" + convertedFileName))
                {
                    UIFramework.Common.IOHelper.SafeDeleteFile(storage.StorageDirectory + "/" + fileName, iStorage);
                    return null;
                }
            }

            // This call sits outside the try, so an unsupported extension reaches the caller
            // instead of becoming null.
            IPhotoProjectSerializer serializer = GetSerializer(fileExtension);
            try
            {
                using (IsolatedStorageFileStream fileStream = iStorage.OpenFile(storage.StorageDirectory + "/" + fileName, FileMode.Open))
                {
                    // A zero-length file is treated as absent rather than handed to the
                    // serializer.
                    if (fileStream.Length == 0)
                        return null;

                    Photo photo = serializer.Read(fileStream);

                    if(IsLatestExtension(fileExtension))
                        return photo;

                    // Conversion happens only in two-photo mode on a one-photo file; the converted
                    // project is persisted and returned, while the source file stays until the
                    // cleanup branch above runs.
                    BiPhotoProject photoNew = BiPhotoProject.ConvertFrom(photo);
                    storage.SaveToStorage(photoNew);
                    return photoNew;
                }
            }
            catch (Exception) { }
            // Reached whenever opening, reading, converting or saving throws.
            return null;
        }

        private static string GetFileExtension(string fileName)
        {
            // The two-photo extension is tested first and with its dot, since "id.b.xml" also ends
            // in the one-photo extension and a one-photo name such as "...b.xml" must not match.
            if (fileName.EndsWith("." + biPhotoSerializer.FileExtension))
                return biPhotoSerializer.FileExtension;

            if (fileName.EndsWith(photoSerializer.FileExtension))
                return photoSerializer.FileExtension;

            return null;
        }

        private static string ReplaceFileExtension(string fileName, string oldExtension, string newExtension)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(oldExtension) || string.IsNullOrEmpty(newExtension))
                return null;

            if (!oldExtension.StartsWith("."))
                oldExtension = oldExtension.Insert(0, ".");

            if (!newExtension.StartsWith("."))
                newExtension = newExtension.Insert(0, ".");

            if (!fileName.EndsWith(oldExtension))
                return null;

            // For example, "a.old" with old "old" and new "new" gives ".old", strips 4 characters
            // to "a" and returns "a.new".
            string fileNameWithoutExtension = fileName.Remove(fileName.Length - oldExtension.Length);
            return fileNameWithoutExtension + newExtension;
        }

        /// <summary>
        /// Only two-photo mode can make an extension outdated; in any other mode every extension,
        /// even null, counts as latest.
        /// </summary>
        private bool IsLatestExtension(string fileExtension)
        {
            if (Framework.AppContext.Current.PhotoProjectType == Framework.PhotoProjectType.TwoPhotos)
            {
                if (fileExtension != biPhotoSerializer.FileExtension)
                    return false;
            }
            return true;
        }
    }
}
