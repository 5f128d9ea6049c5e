/*
 * Lets the user pick any of five social networks, sign in to each, and post the page's share image
 * with a typed message to every network that signed in successfully. Checking a box dims the other
 * boxes and assigns that network to socialCtrl. The provider that socialCtrl exposes is wired to
 * this page's completion handlers, and a successful sign-in stores the provider in
 * selectedServices. The share button encodes the image once, posts it to every stored provider,
 * and counts the replies in completeMark so that the button returns only after all of them have
 * reported. IsAuthorizing is shared by the check, uncheck, back-key and callback paths, and lets
 * the callbacks drop events after a sign-in has been abandoned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.Net.NetworkInformation;
using System.IO;
using SocialNetwork;
using SocialNetwork.Services;
using UIFramework.Common;
using UIFramework.Localization;
using UIFramework.Controls;

namespace UIFramework.Pages
{
    public partial class PortraitSharePage : PhoneApplicationPage
    {
        /// <summary>
        /// Has no default metadata, so the value stays null until it is set; the constructor makes
        /// the page the DataContext of LayoutRoot so that bindings under it read this property.
        /// </summary>
        public static readonly DependencyProperty BackgroundSourceProperty
                = DependencyProperty.Register("BackgroundSource",
                                              typeof(ImageSource),
                                              typeof(PortraitSharePage),
                                              null);

        public ImageSource BackgroundSource
        {
            get { return (ImageSource)GetValue(BackgroundSourceProperty); }
            set { SetValue(BackgroundSourceProperty, value); }
        }

        /// <summary>
        /// Holds the image that gets posted; OnShareButtonClicked casts it to WriteableBitmap to
        /// encode it.
        /// </summary>
        public static readonly DependencyProperty ShareImageSourceProperty
                = DependencyProperty.Register("ShareImageSource",
                                              typeof(ImageSource),
                                              typeof(PortraitSharePage),
                                              null);

        public ImageSource ShareImageSource
        {
            get { return (ImageSource)GetValue(ShareImageSourceProperty); }
            set { SetValue(ShareImageSourceProperty, value); }
        }

        /// <summary>
        /// Both brushes come from the page resources: normalBrush colours typed text and hintBrush
        /// colours the placeholder hint.
        /// </summary>
        private Brush normalBrush;
        private Brush hintBrush;
        /// <summary>
        /// Set when a box is checked; cleared when authentication completes, the box is unchecked,
        /// or back closes the sign-in overlay. The callbacks ignore events while it is false.
        /// </summary>
        private bool IsAuthorizing;

        /// <summary>
        /// Maps each network to the provider that finished signing in; the share button is enabled
        /// only while this holds at least one entry. The indexer assignment on a repeat sign-in
        /// replaces the old provider rather than adding a duplicate.
        /// </summary>
        private Dictionary<Service,SNService> selectedServices = new Dictionary<Service,SNService>();
        /// <summary>
        /// The checkbox and progress control of the sign-in in progress, kept so the completion and
        /// back-key paths can reset them.
        /// </summary>
        private CheckBox chx;
        private ProgressControl prox;
        /// <summary>
        /// Counts posts that have not yet reported back.
        /// </summary>
        private int completeMark;

        /// <summary>
        /// The button is disabled first so a second share cannot start while posts are outstanding.
        /// </summary>
        private void OnShareButtonClicked(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            (sender as Button).Opacity = 0.3;
            WriteableBitmap bmp = ShareImageSource as WriteableBitmap;
            using (MemoryStream stream = new MemoryStream())
            {
                bmp.SaveJpeg(stream, bmp.PixelWidth, bmp.PixelHeight, 0, Constant.JpegQuality);
                stream.Position = 0;
                PhotoItem photo = new PhotoItem();
                photo.Name = "sample";
                // If the box still shows the hint text (compared ignoring case), the default
                // comment is posted instead of the hint.
                if (this.msgTxtBox.Text.Equals(Strings.comment_hint, StringComparison.OrdinalIgnoreCase))
                {
                    photo.Message = Strings.comment_defaut;
                }
                else
                {
                    photo.Message = this.msgTxtBox.Text;
                }
                photo.ImageFormat = ImageFormat.jpg;
                // ToArray returns its own byte array, so the photo keeps its content after the
                // stream is disposed at the end of the using block.
                photo.Content = stream.ToArray();
                // Example: with two services selected the counter reaches 2, and the second
                // completion brings it back to 0 and re-enables the button.
                completeMark = 0;
                foreach (SNService service in this.selectedServices.Values)
                {
                    ProgressControl control = QueryControlByService(service.Type);
                    control.Status = ProgressStatus.Loading;
                    completeMark++;
                    service.PostPhoto(photo);
                }
            }
        }

        /// <summary>
        /// Dropped when no sign-in is pending, for example after the user unchecked the box or
        /// pressed back; otherwise the UI updates are queued onto the dispatcher.
        /// </summary>
        private void OnAuthenticationCompleted(object sender, AuthenticationEventArgs e)
        {
            if(!IsAuthorizing)
            {
                //do nothing because theaction was proceeded on the other side.
                return;
            }
            Dispatcher.BeginInvoke(() =>
            {
                prox.Status = ProgressStatus.None;
                this.socialCtrl.Visibility = Visibility.Collapsed;
                this.LayoutRoot.Visibility = Visibility.Visible;
                IsAuthorizing = false;
                // The checkboxes are re-enabled on success and on failure alike.
                EnableAuthServiceCheckBox();
                if (!e.Completed)
                {
                    MessageBox.Show(e.Message, Strings.fail_login_title, MessageBoxButton.OK);
                    // On failure the box that started the sign-in is unchecked and nothing is
                    // stored.
                    chx.IsChecked = false;
                    return;
                }
                // Keyed by the network that OnSocialNetworkChecked assigned to socialCtrl.
                selectedServices[socialCtrl.Service] = socialCtrl.ServiceProvider;

                if (selectedServices.Count > 0)
                {
                    button.IsEnabled = true;
                    button.Opacity = 1;
                }
            });
        }

        /// <summary>
        /// Finds the progress control from the sending provider's Type and marks it successful or
        /// failed. The share button comes back only when the counter drops to zero.
        /// </summary>
        private void OnPostPhotoCompleted(object sender, PostPhotoEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                ProgressControl control = QueryControlByService((sender as SNService).Type);
                if (e.Completed)
                {
                    control.Status = ProgressStatus.Successful;
                }
                else
                {
                    control.Status = ProgressStatus.Failed;
                }
                completeMark--;
                if(completeMark > 0)
                {
                    return;
                }
                button.IsEnabled = true;
                button.Opacity = 1;
            });
        }

        /// <summary>
        /// While a sign-in is pending and the sign-in page has not closed, the page content is
        /// swapped for socialCtrl.
        /// </summary>
        private void OnAuthenticationPageLoaded(object sender, PageLoadedEventArgs e)
        {
            if (!IsAuthorizing)
            {
                return;
            }
            if(e.Status != PageStatus.Closed)
            {
                Dispatcher.BeginInvoke(()=>
                {
                    this.socialCtrl.Visibility = Visibility.Visible;
                    this.LayoutRoot.Visibility = Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// Dims the five network checkboxes and makes them ignore taps while a sign-in runs.
        /// </summary>
        private void UnableAuthServiceCheckBox()
        {
            this.facebookchx.Opacity = 0.3;
            this.facebookchx.IsHitTestVisible = false;
            this.twitterchx.Opacity = 0.3;
            this.twitterchx.IsHitTestVisible = false;
            this.flickrchx.Opacity = 0.3;
            this.flickrchx.IsHitTestVisible = false;
            this.weibochx.Opacity = 0.3;
            this.weibochx.IsHitTestVisible = false;
            this.skydrivechx.Opacity = 0.3;
            this.skydrivechx.IsHitTestVisible = false;
        }

        /// <summary>
        /// Reverses UnableAuthServiceCheckBox for all five boxes.
        /// </summary>
        private void EnableAuthServiceCheckBox()
        {
            this.facebookchx.Opacity = 1;
            this.facebookchx.IsHitTestVisible = true;
            this.twitterchx.Opacity = 1;
            this.twitterchx.IsHitTestVisible = true;
            this.flickrchx.Opacity = 1;
            this.flickrchx.IsHitTestVisible = true;
            this.weibochx.Opacity = 1;
            this.weibochx.IsHitTestVisible = true;
            this.skydrivechx.Opacity = 1;
            this.skydrivechx.IsHitTestVisible = true;
        }

        /// <summary>
        /// All boxes are dimmed first, and then the sender is restored to full opacity so the user
        /// can see which network is signing in.
        /// </summary>
        private void OnSocialNetworkChecked(object sender, RoutedEventArgs e)
        {
            this.UnableAuthServiceCheckBox();
            this.IsAuthorizing = true;
            CheckBox c = (sender as CheckBox);
            c.Opacity = 1;
            // A sender that matches none of the boxes leaves the type as None, and
            // QueryControlByService then throws.
            Service type = Service.None;
            if (sender == this.facebookchx)
            {
                type = Service.FaceBook;
            }
            else if (sender == this.twitterchx)
            {
                type = Service.Twitter;
            }
            else if (sender == this.flickrchx)
            {
                type = Service.Flickr;
            }
            else if (sender == this.weibochx)
            {
                type = Service.SinaWeibo;
            }
            else if (sender == this.skydrivechx)
            {
                type = Service.SkyDrive;
            }
            this.prox = QueryControlByService(type);
            // Assigning None first ensures the final assignment differs from the previous value
            // even when the same network is picked again.
            this.socialCtrl.Service = Service.None;
            this.chx = sender as CheckBox;
            this.prox.Status = ProgressStatus.Loading;
            this.socialCtrl.Service = type;
        }

        /// <summary>
        /// Unchecking cancels any pending sign-in, clears that network's progress, and removes its
        /// provider. Removing a key that is absent is a no-op, and the share button is disabled
        /// once no providers remain.
        /// </summary>
        private void OnSocialNetworkUnChecked(object sender, RoutedEventArgs e)
        {
            EnableAuthServiceCheckBox();
            this.IsAuthorizing = false;
            Service type = Service.None;
            if (sender == this.facebookchx)
            {
                type = Service.FaceBook;
            }
            else if (sender == this.twitterchx)
            {
                type = Service.Twitter;
            }
            else if (sender == this.flickrchx)
            {
                type = Service.Flickr;
            }
            else if (sender == this.weibochx)
            {
                type = Service.SinaWeibo;
            }
            else if (sender == this.skydrivechx)
            {
                type = Service.SkyDrive;
            }
            ProgressControl control = QueryControlByService(type);
            control.Status = ProgressStatus.None;
            this.selectedServices.Remove(type);

            if (selectedServices.Count == 0)
            {
                button.IsEnabled = false;
                button.Opacity = 0.3;
            }
        }

        /// <summary>
        /// Every value other than the five networks, including None, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private ProgressControl QueryControlByService(Service type)
        {
            switch (type)
            {
                case Service.FaceBook:
                    return this.fbookProx;
                case Service.Twitter:
                    return this.twitterProx;
                case Service.Flickr:
                    return this.flickrProx;
                case Service.SinaWeibo:
                    return this.weiboProx;
                case Service.SkyDrive:
                    return this.skydriveProx;
                default:
                    throw new ArgumentOutOfRangeException("type", "Unknown service.");
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so the user types into an empty box in the normal
        /// colour.
        /// </summary>
        private void OnMessageBoxGotFocus(object sender, RoutedEventArgs e)
        {
            if (this.msgTxtBox.Text.Equals(Strings.comment_hint, StringComparison.OrdinalIgnoreCase))
            {
                this.msgTxtBox.Text = string.Empty;
                this.msgTxtBox.Foreground = this.normalBrush;
            }
        }

        /// <summary>
        /// Restores the placeholder in the hint colour if the box is left empty.
        /// </summary>
        private void OnMessageBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.msgTxtBox.Text))
            {
                this.msgTxtBox.Text = Strings.comment_hint;
                this.msgTxtBox.Foreground = this.hintBrush;
            }
        }

        public PortraitSharePage()
        {
            InitializeComponent();
            normalBrush = Resources["normalBrush"] as Brush;
            hintBrush = Resources["hintBrush"] as Brush;
            this.msgTxtBox.Text = Strings.comment_hint;
            this.LayoutRoot.DataContext = this;
            this.IsAuthorizing = false;
            // The dictionary is always empty here, so the share button starts disabled.
            if (this.selectedServices.Count == 0)
            {
                this.button.Opacity = 0.3;
                this.button.IsEnabled = false;
            }

            this.Loaded += (sender, e)=>
            {
                // With no network the page shows a message and returns without wiring socialCtrl,
                // so sign-in events never reach the page's handlers.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    MessageBox.Show(Strings.no_network_info);
                    return;
                }
                this.socialCtrl.ServiceChanged += (obj, args) =>
                {
                    // Detaching before attaching keeps a single subscription when the same
                    // provider is set again; a change to no network has no provider to attach.
                    if (this.socialCtrl.ServiceProvider != null)
                    {
                        this.socialCtrl.ServiceProvider.AuthenticationCompleted -= OnAuthenticationCompleted;
                        this.socialCtrl.ServiceProvider.PostPhotoCompleted -= OnPostPhotoCompleted;
                        this.socialCtrl.ServiceProvider.AuthenticationCompleted += OnAuthenticationCompleted;
                        this.socialCtrl.ServiceProvider.PostPhotoCompleted += OnPostPhotoCompleted;
                    }
                };
                this.socialCtrl.AuthenticatedPageLoaded += this.OnAuthenticationPageLoaded;
            };

            // Detaches from the provider socialCtrl currently holds and from its page-loaded
            // event.
            this.Unloaded += (sender, e) =>
            {
                if (this.socialCtrl.ServiceProvider != null)
                {
                    this.socialCtrl.ServiceProvider.AuthenticationCompleted -= OnAuthenticationCompleted;
                    this.socialCtrl.ServiceProvider.PostPhotoCompleted -= OnPostPhotoCompleted;
                }
                this.socialCtrl.AuthenticatedPageLoaded -= this.OnAuthenticationPageLoaded;
            };

        }

        /// <summary>
        /// Creates a fresh SNSAppInfo on each navigation and fills it with app credentials from the
        /// query string. The first missing key stops the filling there, leaving the later fields
        /// unset and showing a message, while navigation still completes.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            this.socialCtrl.AppInfo = new SNSAppInfo();
            try
            {
                IDictionary<string, string> info = this.NavigationContext.QueryString;
                this.socialCtrl.AppInfo.FacebookAppId = info["FacebookAppId"];
                this.socialCtrl.AppInfo.FacebookAppSecrete = info["FacebookAppSecret"];
                this.socialCtrl.AppInfo.TwitterAppCallBack = info["TwitterAppCallBack"];
                this.socialCtrl.AppInfo.TwitterAppSecret = info["TwitterAppSecret"];
                this.socialCtrl.AppInfo.TwitterAppKey = info["TwitterAppKey"];
                this.socialCtrl.AppInfo.SinaWeiboAppId = info["SinaWeiboAppId"];
                this.socialCtrl.AppInfo.SinaWeiboAppSecret = info["SinaWeiboAppSecret"];
                this.socialCtrl.AppInfo.SinaWeiboAppCallBack = info["SinaWeiboAppCallBack"];
                this.socialCtrl.AppInfo.WindowsLiveAppId = info["WindowsLiveAppId"];
                this.socialCtrl.AppInfo.WindowsLiveAppSecrete = info["WindowsLiveAppSecret"];
            }
            catch(KeyNotFoundException)
            {
                MessageBox.Show(Strings.sns_app_info);
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // A collapsed LayoutRoot means the sign-in overlay is showing, so back abandons the
            // sign-in, unchecks its box and restores the page instead of leaving it.
            if(this.LayoutRoot.Visibility == Visibility.Collapsed)
            {
                this.IsAuthorizing = false;
                this.chx.IsChecked = false;
                this.socialCtrl.Visibility = Visibility.Collapsed;
                this.LayoutRoot.Visibility = Visibility.Visible;
                e.Cancel = true;
            }
            else if(this.FullViewPanel.Visibility == Visibility.Visible)
            {
                this.FullViewPanel.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
            else
            {
                base.OnBackKeyPress(e);
            }
        }

        /// <summary>
        /// Tapping the preview opens the full-size view, and tapping the full-size image closes it
        /// again.
        /// </summary>
        private void imageViewer_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.FullViewPanel.Visibility = Visibility.Visible;
        }

        private void imageFullViewer_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.FullViewPanel.Visibility = Visibility.Collapsed;
        }
    }
}
