using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Navigation;

namespace UIFramework.Controls
{
    /// <summary>
    /// The toolbox control which is used to navigate to Help, Setting and About
    /// </summary>
    public class Toolbox : UserControl
    {
        #region Fields
        private Button helpBtn;
        private Button settingBtn;
        private Button aboutBtn;

        /// <summary>
        /// The page that contains the toolbox
        /// </summary>
        private Page hostPage;
        #endregion Fields

        #region Properties

        /// <summary>
        /// The name of help button
        /// </summary>
        public string Help { get; set; }

        /// <summary>
        /// The uri to navigate to when help button is clicked
        /// </summary>
        public Uri HelpUrl { get; set; }

        /// <summary>
        /// The name of Setting button
        /// </summary>
        public string Setting { get; set; }

        /// <summary>
        /// The uri to navigate to when setting button is clicked
        /// </summary>
        public Uri SettingUrl { get; set; }

        /// <summary>
        /// The name of about button
        /// </summary>
        public string About { get; set; }

        /// <summary>
        /// The uri to navigate to when about button is clicked
        /// </summary>
        public Uri AboutUrl { get; set; }

        #endregion Properties

        #region Constructors
        public Toolbox()
        {
            // The host Page is looked up on Loaded because the parent chain is not available in
            // the constructor.
            this.Loaded += new RoutedEventHandler(Toolbox_Loaded);
        }

        private void Toolbox_Loaded(object sender, RoutedEventArgs e)
        {
            // Throws unless the control sits inside a Page.
            this.hostPage = GetParent(this, typeof(Page)) as Page;
            if (this.hostPage == null)
            {
                throw new InvalidOperationException("Put Toolbox control under a Page container");
            }

            this.InitializeComponents(hostPage);
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Help, Setting and About hold the x:Name of buttons on the host page, not labels. An
        /// empty name or an element that is not a Button is skipped without error. Each Loaded
        /// hooks a button once, so a return to the page does not add a second navigation.
        /// </summary>
        private void InitializeComponents(Page page)
        {
            if (!String.IsNullOrEmpty(Help))
            {
                this.helpBtn = page.FindName(Help) as Button;
                if (helpBtn != null)
                {
                    this.helpBtn.Click -= new RoutedEventHandler(helpBtn_Click);
                    this.helpBtn.Click += new RoutedEventHandler(helpBtn_Click);
                }
            }

            if (!String.IsNullOrEmpty(Setting))
            {
                this.settingBtn = page.FindName(Setting) as Button;
                if (settingBtn != null)
                {
                    this.settingBtn.Click -= new RoutedEventHandler(settingBtn_Click);
                    this.settingBtn.Click += new RoutedEventHandler(settingBtn_Click);
                }
            }

            if (!String.IsNullOrEmpty(About))
            {
                this.aboutBtn = page.FindName(About) as Button;
                if (aboutBtn != null)
                {
                    this.aboutBtn.Click -= new RoutedEventHandler(aboutBtn_Click);
                    this.aboutBtn.Click += new RoutedEventHandler(aboutBtn_Click);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<ä¿ç•™>")]
        private static DependencyObject GetParent(DependencyObject start, Type targetType)
        {
            if (start == null)
            {
                return null;
            }

            try
            {
                // The search starts at the parent, so start itself is never returned.
                start = VisualTreeHelper.GetParent(start);

                while (start != null && !targetType.IsAssignableFrom(start.GetType()))
                {
                    start = VisualTreeHelper.GetParent(start);
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the visual tree is treated as "no parent
                // found".
                return null;
            }

            return start;
        }

        private void aboutBtn_Click(object sender, RoutedEventArgs e)
        {
            // Navigates to whatever AboutUrl holds when the click happens.
            this.hostPage.NavigationService.Navigate(this.AboutUrl);
        }

        private void settingBtn_Click(object sender, RoutedEventArgs e)
        {
            this.hostPage.NavigationService.Navigate(this.SettingUrl);
        }

        private void helpBtn_Click(object sender, RoutedEventArgs e)
        {
            this.hostPage.NavigationService.Navigate(this.HelpUrl);
        }
        #endregion Private Methods
    }
}
