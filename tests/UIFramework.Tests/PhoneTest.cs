/*
 * Test base class. Its constructor creates an application with the three progress images, clears
 * application state, and records the names at the root of the isolated user store. Dispose clears
 * the state again and deletes every root file and directory whose name was not recorded. Because
 * tests share this state and store, the assembly attribute turns off parallel test runs. The
 * helpers build blank JPEG streams and capture console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using UIFramework.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UIFramework.Tests
{
    /// <summary>
    /// Base of the tests: an app with the three progress images, empty application state, and the
    /// isolated storage put back as it was found.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// Only names are recorded, so a file that existed before the test but was changed by it is
        /// kept as changed.
        /// </summary>
        private readonly HashSet<string> files;
        private readonly HashSet<string> directories;

        protected PhoneTest()
        {
            Application app = new Application();
            app.Resources["ProcessLoadingImage"] = "/UIFramework;component/Assets/Images/Loading.png";
            app.Resources["ProcessSuccessImage"] = "/UIFramework;component/Assets/Images/Successful.png";
            app.Resources["ProcessErrorImage"] = "/UIFramework;component/Assets/Images/Failed.png";
            // State is cleared before the snapshot, so a test never sees values left by an earlier
            // test.
            PhoneApplicationService.Current.State.Clear();
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                this.files = new HashSet<string>(store.GetFileNames());
                this.directories = new HashSet<string>(store.GetDirectoryNames());
            }
        }

        public void Dispose()
        {
            PhoneApplicationService.Current.State.Clear();
            using (IsolatedStorageFile store = IOHelper.GetUserStore())
            {
                // Any root file not in the snapshot was created during the test and is removed.
                foreach (string file in store.GetFileNames().Where(f => !this.files.Contains(f)))
                {
                    store.DeleteFile(file);
                }

                // GetDirectoryNames lists only the store's root, so new entries inside
                // pre-existing directories are not removed.
                foreach (string directory in store.GetDirectoryNames().Where(d => !this.directories.Contains(d)))
                {
                    IOHelper.SafeDeleteDirectory(directory, store);
                }
            }
        }

        /// <summary>
        /// A JPEG of the size, positioned at its start.
        /// </summary>
        protected static MemoryStream Jpeg(int width, int height)
        {
            MemoryStream stream = new MemoryStream();
            // The bitmap is blank; 0 is the orientation and 95 the JPEG quality.
            new WriteableBitmap(width, height).SaveJpeg(stream, width, height, 0, 95);
            // Saving leaves the stream at its end, so it is rewound for readers.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// What the action writes to standard output, where MessageBox shows its texts.
        /// </summary>
        protected static string Output(Action action)
        {
            // The previous writer is restored in the finally block, so a throwing action still
            // leaves the console as it was. Its exception propagates and the captured text is
            // lost.
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }

            return writer.ToString();
        }
    }
}
