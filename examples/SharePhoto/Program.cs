/*
 * Takes a JPEG path, opens it as a new project in the persisted photo manager, and prints the
 * thumbnail size and project file name. It then saves a watermarked copy to the picture library
 * and reads back the library's last picture. Finally it opens the portrait share page, ticks
 * Facebook, signs in, types a comment and presses the share button. It prints each network's
 * progress status and every post the sign-in control's service provider received.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using SocialNetwork;
using UIFramework.Common;
using UIFramework.Controls;
using UIFramework.Framework;
using UIFramework.Pages;

namespace SharePhoto
{
    /// <summary>
    /// What an app does with a photo: starts a project of it, saves it watermarked to the picture
    /// library and shares it to Facebook from the library's share page.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs on the JPEG named on the command line.
        /// </summary>
        public static void Main(string[] args)
        {
            // A missing argument or missing file prints the usage line and returns before any
            // application is created.
            if (args.Length == 0 || !File.Exists(args[0]))
            {
                Console.WriteLine("usage: SharePhoto <photo.jpg>");
                return;
            }

            Application app = new Application();
            // The three progress images are registered as application resources before any page is
            // created.
            app.Resources["ProcessLoadingImage"] = Constant.LoadingIcon;
            app.Resources["ProcessSuccessImage"] = Constant.SuccessIcon;
            app.Resources["ProcessErrorImage"] = Constant.FailedIcon;

            var manager = Persistence.Load().PhotoManager;
            manager.BeginEditNewPhoto(new MemoryStream(File.ReadAllBytes(args[0])));
            var photo = manager.ActivePhoto;
            // Streams are rewound to 0 before decoding so the decoder reads from the JPEG's first
            // byte.
            photo.Thumbnail.Position = 0;
            WriteableBitmap thumbnail = PictureDecoder.DecodeJpeg(photo.Thumbnail);
            Console.WriteLine("thumbnail: {0}x{1}", thumbnail.PixelWidth, thumbnail.PixelHeight);
            Console.WriteLine("project file: {0}", photo.GetFileStorageName("Photos"));

            photo.OriginalStream.Position = 0;
            WriteableBitmap picture = PictureDecoder.DecodeJpeg(photo.OriginalStream);
            ImageHelper.SaveImage(ImageHelper.CreateWaterMark(picture), "watermarked.jpg");
            // The saved copy is taken to be the library's last picture, so this relies on
            // SaveImage appending it.
            Picture saved = new MediaLibrary().Pictures.Last();
            Console.WriteLine("picture library: {0}, {1} bytes", saved.Name, saved.GetImage().Length);

            PhoneApplicationFrame frame = new PhoneApplicationFrame();
            // The query string gives the share page its per-network app settings, and only the
            // Facebook ones are filled in.
            frame.Navigate(new Uri("/UIFramework;component/Pages/PortraitSharePage.xaml?FacebookAppId=12345&FacebookAppSecret=secret"
                + "&TwitterAppCallBack=&TwitterAppSecret=&TwitterAppKey=&SinaWeiboAppId=&SinaWeiboAppSecret=&SinaWeiboAppCallBack="
                + "&WindowsLiveAppId=&WindowsLiveAppSecret=", UriKind.Relative));
            // After Navigate, the frame's Content is the page instance that was navigated to.
            PortraitSharePage page = (PortraitSharePage)frame.Content;
            // The page shares the decoded original, not the watermarked copy.
            page.ShareImageSource = picture;
            ((CheckBox)page.FindName("facebookchx")).IsChecked = true;
            SNSControl social = (SNSControl)page.FindName("socialCtrl");
            social.SignIn();
            TextBox comment = (TextBox)page.FindName("msgTxtBox");
            comment.Focus();
            comment.Text = "My new photo";
            ((Button)page.FindName("button")).PerformClick();

            // Each network has its own progress control, looked up by name, so its status shows
            // the outcome of the share click.
            foreach (string network in new[] { "fbookProx", "twitterProx", "flickrProx", "weiboProx", "skydriveProx" })
            {
                Console.WriteLine("{0}: {1}", network, ((ProgressControl)page.FindName(network)).Status);
            }

            foreach (PhotoItem post in social.ServiceProvider.Posts)
            {
                // Each post's raw content is decoded as a JPEG to report the size actually sent,
                // next to its message and format.
                WriteableBitmap posted = PictureDecoder.DecodeJpeg(new MemoryStream(post.Content));
                Console.WriteLine("{0} got \"{1}\" with a {2}x{3} {4}", social.ServiceProvider.Type, post.Message, posted.PixelWidth, posted.PixelHeight, post.ImageFormat);
            }
        }
    }
}
