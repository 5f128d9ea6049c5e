/*
 * Shows one of three overlays (detecting, failed, success), each driven by its own storyboard, and
 * tracks two flags for callers. Callers start with DetectionBegin, then call DetectionFail or
 * DetectionSuccess, and end with DetectionComplete, which hides everything. IsAnimationRunning is
 * set by DetectionBegin and cleared either by the Completed handler of the failed or success
 * storyboard or by DetectionComplete. The three reminder setters push their text straight into
 * named text elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace UIFramework.Controls
{
    public partial class FaceDetectingAnimation : UserControl
    {
        /// <summary>
        /// Has no change callback; because the constructor sets DataContext to this, bindings in
        /// the control's markup resolve against this property.
        /// </summary>
        public static readonly DependencyProperty MobileBrushResourceProperty = DependencyProperty.Register("MobileBrushResource", typeof(SolidColorBrush), typeof(FaceDetectingAnimation), new PropertyMetadata(null));
        public SolidColorBrush MobileBrushResource
        {
            get { return (SolidColorBrush)GetValue(MobileBrushResourceProperty); }
            set { SetValue(MobileBrushResourceProperty, value); }
        }

        /// <summary>
        /// The setter also copies the value into DetectingState.Text, so the field and the element
        /// stay in step only when the text is set through the property.
        /// </summary>
        private string m_DetectingReminder;
        public string DetectingReminder
        {
            get
            {
                return m_DetectingReminder;
            }
            set
            {
                m_DetectingReminder = value;
                DetectingState.Text = m_DetectingReminder;
            }
        }
        private string m_FailedReminder;
        public string FailedReminder
        {
            get
            {
                return m_FailedReminder;
            }
            set
            {
                m_FailedReminder = value;
                FailedState.Text = m_FailedReminder;
            }
        }
        private string m_ShakePhoneReminder;
        public string ShakePhoneReminder
        {
            get
            {
                return m_ShakePhoneReminder;
            }
            set
            {
                m_ShakePhoneReminder = value;
                SuccessState.Text = m_ShakePhoneReminder;
            }
        }

        /// <summary>
        /// True from DetectionBegin until the next DetectionFail, DetectionSuccess or
        /// DetectionComplete.
        /// </summary>
        public bool IsFaceDetecting { get; private set; }
        /// <summary>
        /// DetectionFail and DetectionSuccess leave this unchanged, so it stays true from
        /// DetectionBegin until a result storyboard finishes.
        /// </summary>
        public bool IsAnimationRunning { get; private set; }

        public FaceDetectingAnimation()
        {
            InitializeComponent();
            DataContext = this;
            // The backing fields are still null here, so any text the markup gave these elements
            // is replaced with null until the properties are set.
            DetectingState.Text = m_DetectingReminder;
            FailedState.Text = m_FailedReminder;
            SuccessState.Text = m_ShakePhoneReminder;
            // The shake storyboard is started together with the success storyboard, so it is
            // stopped when the success storyboard ends.
            SuccessAnimationStory.Completed += (object sender, EventArgs e) =>
                {
                    MobileAnimationStory.Stop();
                    IsAnimationRunning = false;
                };
            FailedAnimationStory.Completed += (object sender, EventArgs e) =>
                {
                    IsAnimationRunning = false;
                };
            IsFaceDetecting = false;
            IsAnimationRunning = false;
        }

        public void DetectionBegin()
        {
            DetectingAnimation.Visibility = Visibility.Visible;
            FailedAnimation.Visibility = Visibility.Collapsed;
            SuccessAnimation.Visibility = Visibility.Collapsed;
            DetectingAnimationStory.Begin();
            IsFaceDetecting = true;
            IsAnimationRunning = true;
        }

        public void DetectionFail()
        {
            DetectingAnimation.Visibility = Visibility.Collapsed;
            FailedAnimation.Visibility = Visibility.Visible;
            SuccessAnimation.Visibility = Visibility.Collapsed;
            // The detecting loop is stopped before the failed storyboard starts;
            // IsAnimationRunning stays true until that storyboard completes.
            DetectingAnimationStory.Stop();
            FailedAnimationStory.Begin();
            IsFaceDetecting = false;
        }

        public void DetectionSuccess()
        {
            DetectingAnimation.Visibility = Visibility.Collapsed;
            FailedAnimation.Visibility = Visibility.Collapsed;
            SuccessAnimation.Visibility = Visibility.Visible;
            DetectingAnimationStory.Stop();
            SuccessAnimationStory.Begin();
            MobileAnimationStory.Begin();
            IsFaceDetecting = false;
        }

        /// <summary>
        /// Resets to the idle state whichever path came before: every overlay is hidden, every
        /// storyboard is stopped and both flags become false.
        /// </summary>
        public void DetectionComplete()
        {
            DetectingAnimation.Visibility = Visibility.Collapsed;
            FailedAnimation.Visibility = Visibility.Collapsed;
            SuccessAnimation.Visibility = Visibility.Collapsed;
            DetectingAnimationStory.Stop();
            // The fades and the shake stop too, so their Completed does not clear
            // IsAnimationRunning during a later detection.
            FailedAnimationStory.Stop();
            SuccessAnimationStory.Stop();
            MobileAnimationStory.Stop();
            IsFaceDetecting = false;
            IsAnimationRunning = false;
        }
    }
}
