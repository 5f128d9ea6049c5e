using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using SocialNetwork;
using SocialNetwork.Services;
using UIFramework.Controls;
using UIFramework.Localization;
using UIFramework.Pages;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The share page as a person uses it: settings, sign-in, comment, share and the back key.
    /// </summary>
    public class SharePageTests : PhoneTest
    {
        private static readonly string[] Keys =
        {
            "FacebookAppId", "FacebookAppSecret", "TwitterAppCallBack", "TwitterAppSecret",
            "TwitterAppKey", "SinaWeiboAppId", "SinaWeiboAppSecret", "SinaWeiboAppCallBack",
            "WindowsLiveAppId", "WindowsLiveAppSecret"
        };

        private readonly PhoneApplicationFrame frame = new PhoneApplicationFrame();

        private PortraitSharePage page;

        /// <summary>
        /// Sharing to two signed-in networks: both succeed, the button is back, each got the JPEG.
        /// </summary>
        [Fact]
        public void SharesToEverySignedInNetwork()
        {
            this.Open(null, null);
            this.page.ShareImageSource = new WriteableBitmap(64, 48);
            SNService facebook = this.SignIn("facebookchx");
            SNService twitter = this.SignIn("twitterchx");
            TextBox box = this.Get<TextBox>("msgTxtBox");
            box.Focus();
            box.Text = "Sunset";
            Button button = this.Get<Button>("button");
            button.PerformClick();

            Assert.Equal(ProgressStatus.Successful, this.Get<ProgressControl>("fbookProx").Status);
            Assert.Equal(ProgressStatus.Successful, this.Get<ProgressControl>("twitterProx").Status);
            Assert.True(button.IsEnabled);
            Assert.Equal(1, button.Opacity);
            foreach (SNService service in new[] { facebook, twitter })
            {
                PhotoItem photo = Assert.Single(service.Posts);
                Assert.Equal("Sunset", photo.Message);
                WriteableBitmap posted = PictureDecoder.DecodeJpeg(new MemoryStream(photo.Content));
                Assert.Equal(64, posted.PixelWidth);
                Assert.Equal(48, posted.PixelHeight);
            }
        }

        /// <summary>
        /// A key missing from the query string shows the sns_app_info message; every key, none.
        /// </summary>
        [Fact]
        public void MissingKeyShowsAppInfoMessage()
        {
            Assert.Contains(Strings.sns_app_info, Output(() => this.Open("WindowsLiveAppSecret", null)));
            Assert.DoesNotContain(Strings.sns_app_info, Output(() => this.Open(null, null)));
        }

        /// <summary>
        /// A failed sign-in shows fail_login_title, unchecks the box and keeps the button disabled.
        /// </summary>
        [Fact]
        public void FailedSignInUnchecksTheBox()
        {
            this.Open("FacebookAppSecret", string.Empty);
            SNService facebook = null;
            string output = Output(() => facebook = this.SignIn("facebookchx"));
            Button button = this.Get<Button>("button");
            button.PerformClick();

            Assert.StartsWith(Strings.fail_login_title + ": ", output);
            Assert.False(this.Get<CheckBox>("facebookchx").IsChecked);
            Assert.Equal(ProgressStatus.None, this.Get<ProgressControl>("fbookProx").Status);
            Assert.False(button.IsEnabled);
            Assert.Empty(facebook.Posts);
        }

        /// <summary>
        /// Back closes the login view and then the full view, and the page stays each time; a tap on
        /// the full view closes it too.
        /// </summary>
        [Fact]
        public void BackKeyClosesLoginAndFullView()
        {
            this.Open(null, null);
            CheckBox box = this.Get<CheckBox>("facebookchx");
            box.IsChecked = true;
            Assert.Equal(Visibility.Collapsed, this.Get<UIElement>("LayoutRoot").Visibility);
            this.frame.PressBackKey();

            Assert.Same(this.page, this.frame.Content);
            Assert.Equal(Visibility.Visible, this.Get<UIElement>("LayoutRoot").Visibility);
            Assert.Equal(Visibility.Collapsed, this.Get<UIElement>("socialCtrl").Visibility);
            Assert.False(box.IsChecked);

            this.Get<UIElement>("imageViewer").PerformTap();
            Assert.Equal(Visibility.Visible, this.Get<UIElement>("FullViewPanel").Visibility);
            this.frame.PressBackKey();

            Assert.Same(this.page, this.frame.Content);
            Assert.Equal(Visibility.Collapsed, this.Get<UIElement>("FullViewPanel").Visibility);

            this.Get<UIElement>("imageViewer").PerformTap();
            this.Get<UIElement>("imageFullViewer").PerformTap();
            Assert.Equal(Visibility.Collapsed, this.Get<UIElement>("FullViewPanel").Visibility);
        }

        /// <summary>
        /// An untouched comment box sends comment_defaut.
        /// </summary>
        [Fact]
        public void UntouchedCommentSendsDefault()
        {
            this.Open(null, null);
            this.page.ShareImageSource = new WriteableBitmap(8, 8);
            SNService facebook = this.SignIn("facebookchx");
            this.Get<Button>("button").PerformClick();

            Assert.Equal(Strings.comment_defaut, Assert.Single(facebook.Posts).Message);
        }

        /// <summary>
        /// Opens the page with every key "x", but key set to value (left out when value is null).
        /// </summary>
        private void Open(string key, string value)
        {
            string query = string.Join("&", Keys.Where(k => k != key || value != null)
                .Select(k => k + "=" + (k == key ? value : "x")));
            string path = "/UIFramework;component/Pages/PortraitSharePage.xaml?";
            this.frame.Navigate(new Uri(path + query, UriKind.Relative));
            this.page = (PortraitSharePage)this.frame.Content;
        }

        /// <summary>
        /// Checks the box, signs in and returns the provider made for it.
        /// </summary>
        private SNService SignIn(string box)
        {
            this.Get<CheckBox>(box).IsChecked = true;
            SNSControl control = this.Get<SNSControl>("socialCtrl");
            SNService service = control.ServiceProvider;
            control.SignIn();
            return service;
        }

        /// <summary>
        /// The element of the page with that name.
        /// </summary>
        private T Get<T>(string name)
        {
            return (T)this.page.FindName(name);
        }
    }
}
