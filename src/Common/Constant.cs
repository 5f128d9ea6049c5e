/*
 * Holds the shared UI settings: pack-URI paths to images compiled into the UIFramework assembly, a
 * JPEG quality value, watermark sizes and colours, and margins and borders for laying out photos.
 * Numbers and strings are const, so their values are copied into each calling assembly when it
 * compiles, and changing one means rebuilding those callers. Colours and thicknesses cannot be
 * const, so they are static readonly structs built once when the class is first used. Each read
 * hands back a copy, so a caller cannot alter the shared value.
 */
using System.Windows;
using System.Windows.Media;

namespace UIFramework.Common
{
    public static class Constant
    {
        /// <summary>
        /// Quality for JPEG encoding on the usual 0 to 100 scale; 95 keeps most detail at the cost
        /// of a larger file.
        /// </summary>
        public const int JpegQuality = 95;
        /// <summary>
        /// The int constants that ImageHelper counts, indexes and places with.
        /// </summary>
        public const int Zero = 0;
        public const int One = 1;
        /// <summary>
        /// Each path has the form /UIFramework;component/folder/file, which WPF resolves to a
        /// resource inside the UIFramework assembly. A moved or renamed image needs its string
        /// changed here, and ConstantHelper keeps its own copy of the same strings.
        /// </summary>
        public const string FacebookIcon = @"/UIFramework;component/Assets/Images/facebook.png";
        public const string FacebookDisabledIcon = @"/UIFramework;component/Assets/Images/facebookDisable.png";
        public const string TwitterIcon = @"/UIFramework;component/Assets/Images/Twitter.png";
        public const string TwitterDisabledIcon = @"/UIFramework;component/Assets/Images/TwitterDisable.png";
        public const string FlickrIcon = @"/UIFramework;component/Assets/Images/Flickr.png";
        public const string FlickrDisabledIcon = @"/UIFramework;component/Assets/Images/FlickrDisable.png";
        public const string ShareBackground = @"/UIFramework;component/Assets/Images/Background.JPG";
        public const string ShareIcon = @"/UIFramework;component/Assets/Images/Share.png";
        public const string SharePressedIcon = @"/UIFramework;component/Assets/Images/SharePressed.png";
        public const string SettingIcon = @"/UIFramework;component/Assets/Images/Setting.png";
        public const string VerticalLineShadow = @"/UIFramework;component/Assets/Images/VerticalLineShadow.png";
        public const string CommentShadow = @"/UIFramework;component/Assets/Images/CommentShadow.png";
        public const string PhotoShadow = @"/UIFramework;component/Assets/Images/PhotoShadow.png";
        public const string LoadingIcon = @"/UIFramework;component/Assets/Images/Loading.png";
        public const string SuccessIcon = @"/UIFramework;component/Assets/Images/Successful.png";
        public const string FailedIcon = @"/UIFramework;component/Assets/Images/Failed.png";
        public const string BannerIcon = @"/UIFramework;component/Assets/Images/Banner.png";
        /// <summary>
        /// Paths from here down to ChoseTapButtonIcon point into the Animation subfolder. The first
        /// four images each come in a plain and a Black pair.
        /// </summary>
        public const string FrameAniIcon = @"/UIFramework;component/Assets/Images/Animation/frame.png";
        public const string FrameBlackAniIcon = @"/UIFramework;component/Assets/Images/Animation/frameBlack.png";
        public const string DelectingAniIcon = @"/UIFramework;component/Assets/Images/Animation/delecting.png";
        public const string DelectingBlackAniIcon = @"/UIFramework;component/Assets/Images/Animation/delectingBlack.png";
        public const string FailedAniIcon = @"/UIFramework;component/Assets/Images/Animation/failed.png";
        public const string FailedBlackAniIcon = @"/UIFramework;component/Assets/Images/Animation/failedBlack.png";
        public const string PhoneAniIcon = @"/UIFramework;component/Assets/Images/Animation/phone.png";
        public const string PhoneBlackAniIcon = @"/UIFramework;component/Assets/Images/Animation/phoneBlack.png";
        public const string ChoseButtonIcon = @"/UIFramework;component/Assets/Images/Animation/add.png";
        public const string ChoseTapButtonIcon = @"/UIFramework;component/Assets/Images/Animation/addtap.png";
        public const string RecentItemDeleteIcon = @"/UIFramework;component/Assets/Images/RecentItemDeleteIcon.png";
        /// <summary>
        /// Both watermark values are double rather than int, so sums and ratios made with them stay
        /// in floating point.
        /// </summary>
        public const double WatermarkFontSize = 12;
        public const double WatermarkScale = 400;
        /// <summary>
        /// Color.FromArgb takes alpha first, so 255, 255, 255, 255 is fully opaque white.
        /// </summary>
        public static readonly Color WatermarkBachgroundColor = Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// Main and sub title colours hold the same opaque value but are separate fields, so
        /// changing one leaves the other as it is.
        /// </summary>
        public static readonly Color WatermarkMainTitleColor = Color.FromArgb(255, 194, 209, 84);
        public static readonly Color WatermarkSubTitleColor = Color.FromArgb(255, 194, 209, 84);
        /// <summary>
        /// Content text and the photo border share one opaque grey, again as two independent
        /// fields.
        /// </summary>
        public static readonly Color WatermarkContentColor = Color.FromArgb(255, 112, 112, 112);
        public static readonly Color PhotoBorderColor = Color.FromArgb(255, 112, 112, 112);
        /// <summary>
        /// Thickness takes left, top, right, bottom, so this leaves 10 on three sides and nothing
        /// below.
        /// </summary>
        public static readonly Thickness SavePhotoMargin = new Thickness(10, 10, 10, 0);
        /// <summary>
        /// 10 at each side with no space above or below.
        /// </summary>
        public static readonly Thickness WatermarkMargin = new Thickness(10, 0, 10, 0);
        public static readonly Thickness WatermarkTitleMargin = new Thickness(5, 0, 5, 0);
        /// <summary>
        /// The one-argument form sets all four sides to 1.
        /// </summary>
        public static readonly Thickness BorderThickness = new Thickness(1);
    }
}
