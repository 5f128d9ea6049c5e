using System;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Xml.Serialization;
using Microsoft.Phone.Shell;
using UIFramework.Photo;

namespace UIFramework.Framework
{
    /// <summary>
    /// The persistence for the photo manager
    /// </summary>
    public class Persistence
    {
        private const string ActiveProjectIdStateKey = "activeprojectid";

        //the photo manager that contains all the project information
        private PhotoManager manager = new PhotoManager();

        /// <summary>
        /// Instances are created only through Load.
        /// </summary>
        private Persistence()
        {
        }

        public void Save()
        {
            SaveManager();
        }

        #region Singleton

        private static Persistence instance = null;
        private static readonly object instLock = new object();

        /// <summary>
        /// Load Persistence from physical file
        /// </summary>
        /// <returns></returns>
        public static Persistence Load()
        {
            // Only the first call loads. Later calls return the same instance even if
            // ActiveProjectId has changed since.
            if (instance == null)
            {
                lock (instLock)
                {
                    if (instance == null)
                    {
                        // The instance is published only once its manager is loaded, since the
                        // check above runs outside the lock.
                        Persistence loaded = new Persistence();
                        // The active project id is read from PhoneApplicationService state. That
                        // state survives deactivation but not a fresh launch.
                        loaded.PhotoManager = LoadManager(ActiveProjectId);
                        instance = loaded;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Load the photo manager
        /// </summary>
        /// <returns></returns>
        private static PhotoManager LoadManager(string activeId)
        {
            PhotoManager manager = null;

            // The manager type follows AppContext.Current.PhotoProjectType. BiPhotoManager throws
            // for any photo that is not a BiPhotoProject.
            if (AppContext.Current.PhotoProjectType == PhotoProjectType.TwoPhotos)
            {
                manager = new BiPhotoManager();
            }
            else
            {
                manager = new PhotoManager();
            }
            
            if (String.IsNullOrEmpty(activeId))
            {
                return manager;
            }

            foreach (Photo.Photo photo in manager.Photos)
            {
                // The first project with a matching id becomes active. If none matches,
                // ActivePhoto is left unset.
                if (photo.ProjectId == activeId)
                {
                    manager.BeginEditPhoto(photo);
                    break;
                }
            }

            return manager;
        }

        /// <summary>
        /// Save the photo manager to the state value
        /// </summary>
        /// <returns></returns>
        public void SaveManager()
        {
            // Only the active project id is stored here; the projects themselves are not written.
            string activeId = null;
            if (manager.ActivePhoto != null)
            {
                activeId = manager.ActivePhoto.ProjectId;
            }

            // Null is stored when nothing is active, so the next load starts with no active
            // project.
            ActiveProjectId = activeId;
        }

        [XmlIgnore]
        public PhotoManager PhotoManager
        {
            get
            {
                return this.manager;
            }

            private set
            {
                this.manager = value;
            }
        }

        #endregion Singleton

        #region Active PhotoProj Id
        public static string ActiveProjectId
        {
            //get the activte photo project id from the application state
            get
            {
                if (PhoneApplicationService.Current.State.ContainsKey(ActiveProjectIdStateKey))
                {
                    // A stored value that is not a string reads as null.
                    return PhoneApplicationService.Current.State[ActiveProjectIdStateKey] as string;
                }

                return null;
            }

            set
            {
                PhoneApplicationService.Current.State[ActiveProjectIdStateKey] = value;
            }
        }

        #endregion Active PhotoProj Id
    }
}
