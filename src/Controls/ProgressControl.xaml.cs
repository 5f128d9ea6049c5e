/*
 * Shows a status icon for a running step. Setting Status swaps the icon between a loading, success
 * or error image, and starts or stops the XAML storyboard named story, which runs only while
 * loading. The three images are shared by every instance and built from relative path strings held
 * in application resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace UIFramework.Controls
{
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These are built once, when the type is first used. The three keys must already be in
        /// Application.Current.Resources as strings before any ProgressControl is created.
        /// </summary>
        static readonly BitmapImage loading = new BitmapImage(new Uri((string)Application.Current.Resources["ProcessLoadingImage"], UriKind.Relative));
        static readonly BitmapImage success = new BitmapImage(new Uri((string)Application.Current.Resources["ProcessSuccessImage"], UriKind.Relative));
        static readonly BitmapImage failed = new BitmapImage(new Uri((string)Application.Current.Resources["ProcessErrorImage"], UriKind.Relative));

        /// <summary>
        /// The default None means no icon. WPF calls the callback only when the value really
        /// changes, so setting None on a new control does nothing.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(ProgressStatus), typeof(ProgressControl),
            new PropertyMetadata(ProgressStatus.None, OnStatusChanged));
        static void OnStatusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ProgressControl).OnStatusChanged((ProgressStatus)args.OldValue, (ProgressStatus)args.NewValue);
        }

        protected virtual void OnStatusChanged(ProgressStatus oldValue, ProgressStatus newValue)
        {
            switch (newValue)
            {
                case ProgressStatus.None:
                    icon.Source = null;
                    story.Stop();
                    break;
                // Begin restarts the storyboard from its start each time Loading is set again.
                case ProgressStatus.Loading:
                    icon.Source = loading;
                    story.Begin();
                    break;
                case ProgressStatus.Successful:
                    story.Stop();
                    icon.Source = success;
                    break;
                case ProgressStatus.Failed:
                    story.Stop();
                    icon.Source = failed;
                    break;
            }
        }

        public ProgressStatus Status
        {
            get
            {
                return (ProgressStatus)GetValue(StatusProperty);
            }
            set
            {
                SetValue(StatusProperty, value);
            }
        }
    }
}
