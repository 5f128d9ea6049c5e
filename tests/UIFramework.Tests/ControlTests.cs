using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using UIFramework.Controls;
using UIFramework.Framework;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The controls of src/Controls doing their jobs as an app uses them.
    /// </summary>
    public class ControlTests : PhoneTest
    {
        /// <summary>
        /// The picker offers English and 简体中文, preselects the saved zh-CN, and reports a later pick once.
        /// </summary>
        [Fact]
        public void LanguagePickerPreselectsSavedCultureAndReportsChange()
        {
            SettingsFile.Culture = new CultureInfo("zh-CN");
            LanguageSetting setting = new LanguageSetting();
            ListPicker picker = (ListPicker)setting.FindName("LanguagePicker");
            List<LanguageArgs> changes = new List<LanguageArgs>();
            setting.LanguageChanged += (sender, e) => changes.Add(e);

            Assert.Equal(new[] { "English", "简体中文" }, picker.Items.Cast<LanguageItem>().Select(i => i.DisplayName));
            Assert.Equal("简体中文", ((LanguageItem)picker.SelectedItem).DisplayName);

            picker.SelectedIndex = 0;
            Assert.Equal("en", Assert.Single(changes).LanguageInfo.Name);
        }

        /// <summary>
        /// Each status shows the app's loading, success or error image, and None shows nothing.
        /// </summary>
        [Fact]
        public void ProgressIconShowsImageOfStatus()
        {
            ProgressControl progress = new ProgressControl();
            Image icon = (Image)progress.FindName("icon");
            Func<string> shown = () => ((BitmapImage)icon.Source).UriSource.OriginalString;

            progress.Status = ProgressStatus.Loading;
            Assert.Equal("/UIFramework;component/Assets/Images/Loading.png", shown());
            progress.Status = ProgressStatus.Successful;
            Assert.Equal("/UIFramework;component/Assets/Images/Successful.png", shown());
            progress.Status = ProgressStatus.Failed;
            Assert.Equal("/UIFramework;component/Assets/Images/Failed.png", shown());
            progress.Status = ProgressStatus.None;
            Assert.Null(icon.Source);
        }

        /// <summary>
        /// Each detection step shows its own panel and sets both flags, and the reminders show their texts.
        /// </summary>
        [Fact]
        public void FaceDetectingPanelFollowsDetection()
        {
            FaceDetectingAnimation panel = new FaceDetectingAnimation();
            panel.DetectingReminder = "Detecting";
            panel.FailedReminder = "No face";
            panel.ShakePhoneReminder = "Shake";
            Func<string> shown = () => string.Join(",", new[] { "DetectingAnimation", "FailedAnimation", "SuccessAnimation" }
                .Where(n => ((UIElement)panel.FindName(n)).Visibility == Visibility.Visible));
            Func<string, string> text = name => ((TextBlock)panel.FindName(name)).Text;

            Assert.Equal(new[] { "Detecting", "No face", "Shake" }, new[] { text("DetectingState"), text("FailedState"), text("SuccessState") });
            panel.DetectionBegin();
            Assert.Equal(("DetectingAnimation", true, true), (shown(), panel.IsFaceDetecting, panel.IsAnimationRunning));
            panel.DetectionFail();
            Assert.Equal(("FailedAnimation", false, false), (shown(), panel.IsFaceDetecting, panel.IsAnimationRunning));
            panel.DetectionBegin();
            panel.DetectionSuccess();
            Assert.Equal(("SuccessAnimation", false, false), (shown(), panel.IsFaceDetecting, panel.IsAnimationRunning));
            panel.DetectionBegin();
            panel.DetectionComplete();
            Assert.Equal((string.Empty, false, false), (shown(), panel.IsFaceDetecting, panel.IsAnimationRunning));
        }

        /// <summary>
        /// A loaded list with a filter lists every related app but the filtered one, and a later list
        /// with another filter or none still lists it.
        /// </summary>
        [Fact]
        public void RelatedAppsLeaveOutFilteredApp()
        {
            Func<string, IEnumerable<string>> show = filter =>
            {
                RelatedAppList list = new RelatedAppList { FilterAppName = filter };
                new PhoneApplicationFrame { Content = new Page { Content = new Grid { Children = { list } } } };
                return ((List<RelatedAppItem>)((ListBox)list.FindName("RelatedAppsList")).ItemsSource).Select(a => a.AppName);
            };
            Assert.Equal(new[] { "Face Mask", "Face Touch" }, show("Face Swap"));
            Assert.Equal(new[] { "Face Swap", "Face Touch" }, show("Face Mask"));
            Assert.Equal(new[] { "Face Mask", "Face Swap", "Face Touch" }, show(null));
        }

        /// <summary>
        /// The looping source steps and wraps both ways, and a selection reports the old and new item.
        /// </summary>
        [Fact]
        public void LoopingSourceWrapsAndReportsSelection()
        {
            SequentialDataSource source = new SequentialDataSource(new object[] { "a", "b", "c" });
            SelectionChangedEventArgs change = null;
            source.SelectionChanged += (sender, e) => change = e;

            Assert.Equal(new object[] { "b", "a", "b", "c" }, new[] { source.GetNext("a"), source.GetNext("c"), source.GetPrevious("c"), source.GetPrevious("a") });
            source.SelectedItem = "b";
            Assert.Equal(new object[] { "a", "b", "b" }, new[] { Assert.Single(change.RemovedItems), Assert.Single(change.AddedItems), source.SelectedItem });
        }

        /// <summary>
        /// A toolbox shown in a page makes its named buttons navigate the frame to their Uris.
        /// </summary>
        [Fact]
        public void ToolboxButtonsNavigate()
        {
            Toolbox toolbox = new Toolbox
            {
                Help = "helpButton", HelpUrl = new Uri("/Help.xaml", UriKind.Relative),
                Setting = "settingButton", SettingUrl = new Uri("/Setting.xaml", UriKind.Relative),
                About = "aboutButton", AboutUrl = new Uri("/About.xaml", UriKind.Relative)
            };
            Button help = new Button { Name = "helpButton" };
            Button setting = new Button { Name = "settingButton" };
            Button about = new Button { Name = "aboutButton" };
            Page host = new Page { Content = new Grid { Children = { toolbox, help, setting, about } } };
            PhoneApplicationFrame frame = new PhoneApplicationFrame { Content = host };

            help.PerformClick();
            Assert.Equal(toolbox.HelpUrl, frame.CurrentSource);
            setting.PerformClick();
            Assert.Equal(toolbox.SettingUrl, frame.CurrentSource);
            about.PerformClick();
            Assert.Equal(toolbox.AboutUrl, frame.CurrentSource);

            // Back on the page after leaving it, a press still opens one page: back returns to it.
            toolbox.HelpUrl = new Uri("/UIFramework;component/Pages/PortraitSharePage.xaml", UriKind.Relative);
            Output(() =>
            {
                frame.Navigate(toolbox.HelpUrl);
                frame.PressBackKey();
                help.PerformClick();
                frame.PressBackKey();
            });
            Assert.Same(host, frame.Content);
        }

        /// <summary>
        /// A toolbox loaded outside a page refuses to work.
        /// </summary>
        [Fact]
        public void ToolboxOutsidePageThrows()
        {
            Assert.Throws<InvalidOperationException>(() => new PhoneApplicationFrame { Content = new UserControl { Content = new Toolbox() } });
        }
    }
}
