/*
 * Wraps isolated-storage file operations so that callers get empty results instead of storage
 * exceptions, and adds helpers for copying streams, saving and decoding JPEG photos, and storing
 * short text values under the meta folder. Each operation takes an optional store. When it is
 * null, the method opens the application's user store itself and disposes it in its finally block;
 * a store passed in is left open for the caller. Higher-level helpers pass their store down, so
 * SafeCopyFile, SafeSaveBitmap and WriteMeta reuse one store across SafeCopyStream, SafeDeleteFile
 * and SafeCreateDirectory. Most methods swallow IsolatedStorageException, but WriteMeta, ReadMeta
 * and DeleteDirectoryTree have no catch of their own.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using Microsoft.Phone;

namespace UIFramework.Common
{
    public static class IOHelper
    {
        /// <summary>
        /// Search pattern that DeleteDirectoryTree appends to a folder path to list every entry
        /// inside that folder.
        /// </summary>
        public const string AllFiles = "*.*";
        /// <summary>
        /// Folder, relative to the store root, that WriteMeta and ReadMeta combine with a value's
        /// name to form the file path.
        /// </summary>
        public const string MetaFolder = "meta";

        /// <summary>
        /// Return the default store of the isolated storage
        /// </summary>
        public static IsolatedStorageFile GetUserStore()
        {
            // Each call returns a new store object that the caller owns and should dispose, as the
            // methods below do with stores they open themselves.
            return IsolatedStorageFile.GetUserStoreForApplication();
        }

        /// <summary>
        /// Return the file names according to the given pattern, 
        /// if the pattern is null or empty, will get all files
        /// </summary>
        /// <param name="store">The given IsolatedStorageFile store</param>
        public static string[] SafeGetFileNames(string pattern, IsolatedStorageFile store)
        {
            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    // The chained assignment records the store in userStore only when this method
                    // opened it, so the finally block disposes that store and never a
                    // caller-supplied one.
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // A null or empty pattern uses the overload without a filter, which lists the
                // files at the store root; the returned entries are bare names without a directory
                // part.
                return string.IsNullOrEmpty(pattern) ? store.GetFileNames() : store.GetFileNames(pattern);
            }
            catch (IsolatedStorageException)
            {

            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }

            // Reached only after a swallowed IsolatedStorageException, so callers get an empty
            // array rather than null.
            return new string[] { };
        }

        /// <summary>
        /// Create a directory if it doesn't exist
        /// </summary>
        /// <param name="directory">The given directory</param>
        /// <param name="store">The IsolatedStorageFile</param>
        public static void SafeCreateDirectory(string directory, IsolatedStorageFile store)
        {
            // Null or empty names are ignored rather than passed to the store.
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // Checking first makes repeated calls harmless, because an existing directory is
                // left as it is.
                if (!store.DirectoryExists(directory))
                {
                    store.CreateDirectory(directory);
                }
            }
            catch (IsolatedStorageException)
            { }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        /// <summary>
        /// Open the file
        /// </summary>
        public static IsolatedStorageFileStream SafeOpenFile(string file, FileMode mode, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // An IsolatedStorageException while opening comes back as null instead of
                // propagating.
                return store.OpenFile(file, mode);
            }
            catch (IsolatedStorageException)
            {

            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }

            return null;
        }

        public static IsolatedStorageFileStream SafeCreateFile(string file, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // CreateFile creates the file or overwrites an existing one; an
                // IsolatedStorageException yields null.
                return store.CreateFile(file);
            }
            catch (IsolatedStorageException)
            {

            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }

            return null;
        }

        public static void SafeDeleteFile(string file, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // Deleting only when the file exists turns a missing file into a no-op rather than
                // an error.
                if (store.FileExists(file))
                {
                    store.DeleteFile(file);
                }
            }
            catch (IsolatedStorageException)
            {

            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        public static void SafeDeleteDirectory(string directory, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // DeleteDirectory only removes empty folders, so a folder is removed through the
                // recursive tree deletion.
                if (store.DirectoryExists(directory))
                {
                    DeleteDirectoryTree(store, directory);
                }
            }
            catch (IsolatedStorageException)
            { }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes depth first: each subfolder is emptied and removed by the recursive call, then
        /// this folder's files are deleted, and only then the folder itself, which is empty by that
        /// point. For meta containing folder sub and file a.txt, sub is cleared and deleted, then
        /// a.txt, then meta. Nothing is caught here, so an error stops the walk and reaches
        /// SafeDeleteDirectory.
        /// </summary>
        private static void DeleteDirectoryTree(IsolatedStorageFile store, string path)
        {
            var searchPath = System.IO.Path.Combine(path, AllFiles);
            var directories = store.GetDirectoryNames(searchPath);
            foreach (var directory in directories)
            {
                // GetDirectoryNames and GetFileNames return bare names, so each one is joined back
                // onto path before use.
                var item = System.IO.Path.Combine(path, directory);
                DeleteDirectoryTree(store, item);
            }

            var files = store.GetFileNames(searchPath);
            foreach (var file in files)
            {
                var item = System.IO.Path.Combine(path, file);
                store.DeleteFile(item);
            }

            store.DeleteDirectory(path);
        }

        public static void SafeCopyFile(string from, string to, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
            {
                return;
            }

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // A missing source leaves the target untouched and raises nothing.
                if (store.FileExists(from))
                {
                    // Passing the same store keeps SafeCopyStream from opening a second one; the
                    // using block closes the source when the copy finishes or fails.
                    using (var source = store.OpenFile(from, FileMode.Open, FileAccess.Read))
                    {
                        SafeCopyStream(to, source, store);
                    }
                }
            }
            catch (IsolatedStorageException)
            { }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        
        /// <summary>
        /// Only its length is used, as the size of each copy's read buffer (4096 bytes).
        /// </summary>
        private static readonly byte[] buffer_ = new byte[4096];

        public static void SafeCopyStream(string path, Stream stream, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(path) || stream == null)
            {
                return;
            }

            IsolatedStorageFile userStore = null;

            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // The source must support Length, as file and memory streams do. When the data
                // exceeds the free space, the quota is raised by the stream's length plus 1 MB;
                // for example, a 3 MB stream against a 10 MB quota with 2 MB free asks for 14 MB.
                if (stream.Length > store.AvailableFreeSpace)
                {
                    store.IncreaseQuotaTo(store.Quota + stream.Length + 1024 * 1024);
                }

                // The old file is removed first because OpenOrCreate keeps the existing bytes, and
                // a longer previous file would otherwise leave its tail after the new data.
                IOHelper.SafeDeleteFile(path, store);

                using (var disk = store.OpenFile(path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // Each copy reads into its own buffer, so copies on two threads keep their bytes.
                    var iobuf = new byte[buffer_.Length];
                    var read = stream.Read(iobuf, 0, iobuf.Length);

                    // Loops until Read returns 0 and writes only the count actually read, since a
                    // read may return fewer bytes than were requested.
                    while (read > 0)
                    {
                        disk.Write(iobuf, 0, read);
                        read = stream.Read(iobuf, 0, iobuf.Length);
                    }
                }
            }
            catch (IsolatedStorageException)
            {
                // On a storage failure, the partly written target is removed so that no truncated
                // file remains at path.
                IOHelper.SafeDeleteFile(path, store);
            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        public static void SafeSaveBitmap(string path, WriteableBitmap bitmap, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(path) || bitmap == null)
            {
                return;
            }

            using (var ms = new MemoryStream())
            {
                // Encodes the image at the bitmap's full pixel size, with orientation 0 and the
                // quality from Constant.JpegQuality.
                bitmap.SaveJpeg(ms, bitmap.PixelWidth, bitmap.PixelHeight, 0, Constant.JpegQuality);
                // SaveJpeg leaves the position at the end of the data, so without this rewind the
                // copy would read nothing and write an empty file.
                ms.Position = 0;
                SafeCopyStream(path, ms, store);
            }
        }

        /// <summary>
        /// Save a meta file
        /// </summary>
        public static void WriteMeta(string name, string value, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var path = System.IO.Path.Combine(MetaFolder, name);

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // Any existing value is deleted first, so a null or empty value leaves no file,
                // and a later ReadMeta returns string.Empty as if nothing had been written.
                SafeDeleteFile(path, store);
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The meta folder is created on demand before the first write into it.
                SafeCreateDirectory(MetaFolder, store);
                using (var writer = new System.IO.StreamWriter(store.OpenFile(path, FileMode.OpenOrCreate, FileAccess.Write)))
                {
                    // WriteLine appends a line break that ReadLine strips again; a value with its
                    // own line breaks is read back only up to the first of them.
                    writer.WriteLine(value);
                }
            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }

        /// <summary>
        /// Read meta information, return string.empty if no meta file or the specific file doesn't exist
        /// </summary>
        /// <param name="name">The meta file name</param>
        public static string ReadMeta(string name, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            var path = System.IO.Path.Combine(MetaFolder, name);

            IsolatedStorageFile userStore = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // An absent file is reported as string.Empty rather than as an exception.
                if (!store.FileExists(path))
                {
                    return string.Empty;
                }
                
                using (var reader = new System.IO.StreamReader(store.OpenFile(path, FileMode.Open, FileAccess.Read)))
                {
                    // ReadLine returns null for an empty file, and that null is mapped to
                    // string.Empty.
                    return reader.ReadLine() ?? string.Empty;
                }
            }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Decodes a stored JPEG, passing maxWidth and maxHeight to PictureDecoder.DecodeJpeg as
        /// its size limits; storage and argument exceptions give null.
        /// </summary>
        public static WriteableBitmap OpenPhoto(string path, int maxWidth, int maxHeight, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            IsolatedStorageFile userStore = null;
            WriteableBitmap response = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                using (var source = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                {
                    response = PictureDecoder.DecodeJpeg(source, maxWidth, maxHeight);
                }
            }
            catch (IsolatedStorageException)
            { }
            catch (ArgumentException)
            { }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }

            // Stays null when the file could not be opened or decoding threw one of the caught
            // exceptions.
            return response;
        }

        /// <summary>
        /// Same as the overload above, but decodes the image without size limits.
        /// </summary>
        public static WriteableBitmap OpenPhoto(string path, IsolatedStorageFile store)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            IsolatedStorageFile userStore = null;
            WriteableBitmap response = null;
            try
            {
                if (store == null)
                {
                    store = userStore = IsolatedStorageFile.GetUserStoreForApplication();
                }

                using (var source = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                {
                    response = PictureDecoder.DecodeJpeg(source);
                }
            }
            catch (IsolatedStorageException)
            { }
            catch (ArgumentException)
            { }
            finally
            {
                if (userStore != null)
                {
                    userStore.Dispose();
                }
            }

            return response;
        }
    }
}
