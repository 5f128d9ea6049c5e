// Stand-in for the SocialNetwork library, a sign-in and photo-sharing service that is not rebuilt:
// choosing a network opens its login page at once; SignIn stands for the person signing in there,
// and succeeds when the app put every setting of that network into AppInfo; a provider keeps what
// was posted to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SocialNetwork.Services;

namespace SocialNetwork
{
    /// <summary>
    /// A social network.
    /// </summary>
    public enum Service
    {
        /// <summary>No network.</summary>
        None,

        /// <summary>Facebook.</summary>
        FaceBook,

        /// <summary>Twitter.</summary>
        Twitter,

        /// <summary>Flickr.</summary>
        Flickr,

        /// <summary>Sina Weibo.</summary>
        SinaWeibo,

        /// <summary>SkyDrive, signed in with Windows Live.</summary>
        SkyDrive
    }

    /// <summary>
    /// The format of a posted photo.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>JPEG.</summary>
        jpg
    }

    /// <summary>
    /// Whether a login page is open or closed.
    /// </summary>
    public enum PageStatus
    {
        /// <summary>The login page is open.</summary>
        Loaded,

        /// <summary>The login page has closed.</summary>
        Closed
    }

    /// <summary>
    /// The app's settings of each network.
    /// </summary>
    public class SNSAppInfo
    {
        /// <summary>The Facebook app id.</summary>
        public string FacebookAppId { get; set; }

        /// <summary>The Facebook app secret.</summary>
        public string FacebookAppSecrete { get; set; }

        /// <summary>The Twitter callback.</summary>
        public string TwitterAppCallBack { get; set; }

        /// <summary>The Twitter app secret.</summary>
        public string TwitterAppSecret { get; set; }

        /// <summary>The Twitter app key.</summary>
        public string TwitterAppKey { get; set; }

        /// <summary>The Sina Weibo app id.</summary>
        public string SinaWeiboAppId { get; set; }

        /// <summary>The Sina Weibo app secret.</summary>
        public string SinaWeiboAppSecret { get; set; }

        /// <summary>The Sina Weibo callback.</summary>
        public string SinaWeiboAppCallBack { get; set; }

        /// <summary>The Windows Live app id.</summary>
        public string WindowsLiveAppId { get; set; }

        /// <summary>The Windows Live app secret.</summary>
        public string WindowsLiveAppSecrete { get; set; }
    }

    /// <summary>
    /// A photo to post.
    /// </summary>
    public class PhotoItem
    {
        /// <summary>The photo's name.</summary>
        public string Name { get; set; }

        /// <summary>The comment posted with it.</summary>
        public string Message { get; set; }

        /// <summary>The format of Content.</summary>
        public ImageFormat ImageFormat { get; set; }

        /// <summary>The encoded photo.</summary>
        public byte[] Content { get; set; }
    }

    /// <summary>
    /// The data of a login page that opened or closed.
    /// </summary>
    public class PageLoadedEventArgs : EventArgs
    {
        internal PageLoadedEventArgs(PageStatus status)
        {
            this.Status = status;
        }

        /// <summary>Whether the page is open.</summary>
        public PageStatus Status { get; private set; }
    }

    /// <summary>
    /// The result of a sign-in.
    /// </summary>
    public class AuthenticationEventArgs : EventArgs
    {
        internal AuthenticationEventArgs(bool completed, string message)
        {
            this.Completed = completed;
            this.Message = message;
        }

        /// <summary>Whether the sign-in succeeded.</summary>
        public bool Completed { get; private set; }

        /// <summary>Why it failed.</summary>
        public string Message { get; private set; }
    }

    /// <summary>
    /// The result of a post.
    /// </summary>
    public class PostPhotoEventArgs : EventArgs
    {
        internal PostPhotoEventArgs(bool completed)
        {
            this.Completed = completed;
        }

        /// <summary>Whether the photo was posted.</summary>
        public bool Completed { get; private set; }
    }

    /// <summary>
    /// The control that shows a network's login page.
    /// </summary>
    public class SNSControl : UserControl
    {
        private static readonly Dictionary<Service, string[]> Settings = new Dictionary<Service, string[]>
        {
            { Service.FaceBook, new[] { "FacebookAppId", "FacebookAppSecrete" } },
            { Service.Twitter, new[] { "TwitterAppKey", "TwitterAppSecret", "TwitterAppCallBack" } },
            { Service.Flickr, new string[0] },
            { Service.SinaWeibo, new[] { "SinaWeiboAppId", "SinaWeiboAppSecret", "SinaWeiboAppCallBack" } },
            { Service.SkyDrive, new[] { "WindowsLiveAppId", "WindowsLiveAppSecrete" } }
        };

        private Service service;

        /// <summary>
        /// Raised when a network's provider is made.
        /// </summary>
        public event EventHandler ServiceChanged;

        /// <summary>
        /// Raised when a login page opens.
        /// </summary>
        public event EventHandler<PageLoadedEventArgs> AuthenticatedPageLoaded;

        /// <summary>The app's settings.</summary>
        public SNSAppInfo AppInfo { get; set; }

        /// <summary>The provider of the network chosen last.</summary>
        public SNService ServiceProvider { get; private set; }

        /// <summary>
        /// The network; choosing one makes its provider and opens its login page.
        /// </summary>
        public Service Service
        {
            get
            {
                return this.service;
            }

            set
            {
                this.service = value;
                if (value == Service.None)
                {
                    return;
                }

                this.ServiceProvider = new SNService(value);
                if (this.ServiceChanged != null)
                {
                    this.ServiceChanged(this, EventArgs.Empty);
                }

                if (this.AuthenticatedPageLoaded != null)
                {
                    this.AuthenticatedPageLoaded(this, new PageLoadedEventArgs(PageStatus.Loaded));
                }
            }
        }

        /// <summary>
        /// The person signs in on the open login page: it succeeds when every setting of the
        /// network is in AppInfo.
        /// </summary>
        public void SignIn()
        {
            string missing = Settings[this.service].FirstOrDefault(name => this.AppInfo == null ||
                string.IsNullOrEmpty((string)typeof(SNSAppInfo).GetProperty(name).GetValue(this.AppInfo)));
            this.ServiceProvider.RaiseAuthenticationCompleted(new AuthenticationEventArgs(
                missing == null, missing == null ? null : "The app gave no " + missing + "."));
        }
    }
}

namespace SocialNetwork.Services
{
    /// <summary>
    /// The provider of one network.
    /// </summary>
    public class SNService
    {
        internal SNService(Service type)
        {
            this.Type = type;
            this.Posts = new List<PhotoItem>();
        }

        /// <summary>
        /// Raised when a sign-in ends.
        /// </summary>
        public event EventHandler<AuthenticationEventArgs> AuthenticationCompleted;

        /// <summary>
        /// Raised when a post ends.
        /// </summary>
        public event EventHandler<PostPhotoEventArgs> PostPhotoCompleted;

        /// <summary>The network.</summary>
        public Service Type { get; private set; }

        /// <summary>What was posted.</summary>
        public List<PhotoItem> Posts { get; private set; }

        /// <summary>
        /// Posts the photo: it is kept, and the post completes when it has content.
        /// </summary>
        public void PostPhoto(PhotoItem photo)
        {
            this.Posts.Add(photo);
            if (this.PostPhotoCompleted != null)
            {
                this.PostPhotoCompleted(this, new PostPhotoEventArgs(photo.Content != null && photo.Content.Length > 0));
            }
        }

        internal void RaiseAuthenticationCompleted(AuthenticationEventArgs e)
        {
            if (this.AuthenticationCompleted != null)
            {
                this.AuthenticationCompleted(this, e);
            }
        }
    }
}

namespace SocialNetwork.Common
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}
