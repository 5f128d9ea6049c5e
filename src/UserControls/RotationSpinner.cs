using UIFramework.Controls;

namespace UIFramework.UserControls
{
    /// <summary>
    /// The spinning loading image: a ProgressControl kept in Loading.
    /// </summary>
    public class RotationSpinner : ProgressControl
    {
        /// <summary>
        /// Starts spinning at once.
        /// </summary>
        public RotationSpinner()
        {
            this.Status = ProgressStatus.Loading;
        }
    }
}
