using System.Windows.Controls;

namespace UIFramework.Controls
{
    /// <summary>
    /// Represents the share page's push-button control.
    /// </summary>
    public class StateImageButton : Button
    {
        /// <summary>
        /// This adds nothing to Button, so its look must come from a style or template.
        /// </summary>
        public StateImageButton() : base()
        {
        }
    }
}
