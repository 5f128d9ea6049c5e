/*
 * Fills the list control with a fixed set of three related apps, leaving out the one whose name
 * equals FilterAppName. The control waits until it is loaded and then builds the list. Each
 * instance filters its own copy of the static item set and binds that copy as the items source.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using Microsoft.Phone.Marketplace;
using UIFramework.Localization;

namespace UIFramework.Controls
{
    public partial class RelatedAppList : UserControl
    {
        public RelatedAppList()
        {
            // This must run before any Loaded handler reads RelatedAppsList.
            InitializeComponent();

            // Loaded can fire again each time the control re-enters the tree. On each load the
            // list is rebuilt from the static set, using the FilterAppName value at that moment.
            this.Loaded += (sender, e) =>
            {
                this.InitRelatedApps();
            };
        }

        /// <summary>
        /// Compared with AppName by exact, case-sensitive equality, and a null or empty value keeps
        /// all three items. It is read only when the control loads, so set it before then.
        /// </summary>
        public string FilterAppName
        {
            get;
            set;
        }

        #region private methods
        /// <summary>
        /// The facemask relateds apps
        /// </summary>
        private static List<RelatedAppItem> relatedApps = new List<RelatedAppItem>()
        {
            new RelatedAppItem()
            {
                AppName = "Face Mask",
                AppTile = "/UIFramework;component/Assets/Images/facemask.png",
                About = String.Empty,
                Uri = Strings.facemask_uri
            },
            new RelatedAppItem()
            {
                AppName = "Face Swap",
                AppTile = "/UIFramework;component/Assets/Images/faceswap.png",
                About = String.Empty,
                Uri = Strings.faceswap_uri
            },
            new RelatedAppItem()
            {
                AppName = "Face Touch",
                AppTile = "/UIFramework;component/Assets/Images/facetouch.png",
                About = String.Empty,
                Uri = Strings.facetouch_uri
            },
        };

        private void InitRelatedApps()
        {
            // relatedApps is static and shared by every RelatedAppList, so the filter works on a
            // copy of it.
            List<RelatedAppItem> apps = new List<RelatedAppItem>(relatedApps);
            if (!String.IsNullOrEmpty(this.FilterAppName))
            {
                foreach (RelatedAppItem item in apps)
                {
                    // For example, a FilterAppName of "Face Swap" leaves Face Mask and Face Touch,
                    // while "face swap" removes nothing.
                    if (item.AppName == this.FilterAppName)
                    {
                        apps.Remove(item);
                        // Removing from the list being enumerated would make the enumerator throw
                        // on its next step. So the loop stops at the first match, and only that
                        // one item is dropped.
                        break;
                    }
                }
            }

            this.RelatedAppsList.ItemsSource = apps;
        }

        #endregion private methods
    }

    public class RelatedAppItem
    {
        public string AppName { get; set; }
        public string AppTile { get; set; }
        public string About { get; set; }
        public string Uri { get; set; }
    }
}
