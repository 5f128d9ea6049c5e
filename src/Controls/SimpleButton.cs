using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;

namespace UIFramework.Controls
{
    /// <summary>
    /// Represents a simple push-button control.
    /// </summary>
    public class SimpleButton:ButtonBase
    {
        /// <summary>
        /// This adds nothing to ButtonBase, so its look must come from a style or template.
        /// </summary>
        public SimpleButton():base()
        {
        }
    }
}
