/*
 * Holds application-wide settings in one lazily created shared instance, such as the photo project
 * type, which starts as Single.
 */
namespace UIFramework.Framework
{
    public class AppContext
    {
        #region Singleton resource
        private static volatile AppContext current = null;
        private static object lockHelper = new object();
        public static AppContext Current
        {
            get
            {
                // Double-checked locking takes the lock only while no instance exists, and
                // volatile makes other threads see the instance only after its constructor has
                // run.
                if (current == null)
                {
                    lock (lockHelper)
                    {
                        if (current == null)
                        {
                            current = new AppContext();
                        }
                    }
                }
                return current;
            }
        }
        #endregion


        #region Ctor
        private AppContext()
        {
            this.PhotoProjectType = PhotoProjectType.Single;
        }

        #endregion

        public PhotoProjectType PhotoProjectType { get; set; }
    }
}
