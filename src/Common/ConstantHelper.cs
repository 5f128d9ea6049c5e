/*
 * Exposes the same image pack-URI paths as the Constant class, but as static get-only properties.
 * Their values are read at run time instead of being copied into calling code the way a const is.
 * WPF binding paths also resolve properties, not fields. The strings are written out again rather
 * than read from Constant, so the two lists have to be edited together to stay alike.
 */
namespace UIFramework.Common
{
    /// <summary>
    /// Not declared static, so it can be instantiated, though every member is static and an
    /// instance holds no state.
    /// </summary>
    public class ConstantHelper
    {
        /// <summary>
        /// Each getter returns a string literal, and the runtime interns literals, so repeated
        /// reads return the same instance without allocating.
        /// </summary>
        public static string FacebookIcon
        {
            get { return @"/UIFramework;component/Assets/Images/facebook.png"; }
        }

        public static string FacebookDisabledIcon
        {
            get { return @"/UIFramework;component/Assets/Images/facebookDisable.png"; }
        }

        public static string TwitterIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Twitter.png"; }
        }
        public static string TwitterDisabledIcon
        {
            get { return @"/UIFramework;component/Assets/Images/TwitterDisable.png"; }
        }

        public static string FlickrIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Flickr.png"; }
        }
        public static string FlickrDisabledIcon
        {
            get { return @"/UIFramework;component/Assets/Images/FlickrDisable.png"; }
        }

        public static string ShareBackground
        {
            // The only path here with a .JPG extension; every other entry names a PNG.
            get { return @"/UIFramework;component/Assets/Images/Background.JPG"; }
        }
        public static string ShareIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Share.png"; }
        }
        public static string SharePressedIcon
        {
            get { return @"/UIFramework;component/Assets/Images/SharePressed.png"; }
        }
        public static string SettingIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Setting.png"; }
        }
        public static string VerticalLineShadow
        {
            get { return @"/UIFramework;component/Assets/Images/VerticalLineShadow.png"; }
        }
        public static string CommentShadow
        {
            get { return @"/UIFramework;component/Assets/Images/CommentShadow.png"; }
        }
        public static string PhotoShadow
        {
            get { return @"/UIFramework;component/Assets/Images/PhotoShadow.png"; }
        }
        public static string LoadingIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Loading.png"; }
        }
        public static string SuccessIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Successful.png"; }
        }
        public static string FailedIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Failed.png"; }
        }
        public static string BannerIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Banner.png"; }
        }
        /// <summary>
        /// This entry and the ones after it, through ChoseTapButtonIcon, point into the Animation
        /// subfolder.
        /// </summary>
        public static string FrameAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/frame.png"; }
        }
        public static string FrameBlackAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/frameBlack.png"; }
        }
        public static string DelectingAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/delecting.png"; }
        }
        public static string DelectingBlackAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/delectingBlack.png"; }
        }
        public static string FailedAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/failed.png"; }
        }
        public static string FailedBlackAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/failedBlack.png"; }
        }
        public static string PhoneAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/phone.png"; }
        }
        public static string PhoneBlackAniIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/phoneBlack.png"; }
        }
        /// <summary>
        /// The property names and file names differ here: ChoseButtonIcon returns add.png and
        /// ChoseTapButtonIcon returns addtap.png.
        /// </summary>
        public static string ChoseButtonIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/add.png"; }
        }
        public static string ChoseTapButtonIcon
        {
            get { return @"/UIFramework;component/Assets/Images/Animation/addtap.png"; }
        }
        /// <summary>
        /// Points back to the main Images folder, unlike the Animation entries just above it.
        /// </summary>
        public static string RecentItemDeleteIcon
        {
            get { return @"/UIFramework;component/Assets/Images/RecentItemDeleteIcon.png"; }
        }
    }
}
