// Stand-in for the phone shell and toolkit (Microsoft.Phone.Controls, .Primitives,
// Microsoft.Phone.Shell, System.Windows.Navigation): a frame that shows one page and navigates to
// component XAML pages, the hardware back key as one frame member, the toolkit's list picker and
// wrap panel, and the application state of the process.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// A page of a phone app.
    /// </summary>
    public class PhoneApplicationPage : Page
    {
        /// <summary>
        /// Called when the hardware back key is pressed; the page may cancel going back.
        /// </summary>
        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// The frame that shows one page at a time.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<object> backStack = new Stack<object>();

        /// <summary>The Uri last navigated to.</summary>
        public Uri CurrentSource { get; private set; }

        /// <summary>
        /// Shows the page that a component XAML path names, with the query in its
        /// NavigationContext, and calls its OnNavigatedTo; any other Uri is only kept as
        /// CurrentSource, as the app's own pages are not here.
        /// </summary>
        public bool Navigate(Uri source)
        {
            this.CurrentSource = source;
            string text = source.OriginalString;
            int query = text.IndexOf('?');
            Type pageType = XamlLoader.GetClass(query < 0 ? text : text.Substring(0, query));
            if (pageType == null)
            {
                return true;
            }

            Page page = (Page)Activator.CreateInstance(pageType);
            Dictionary<string, string> queryString = new Dictionary<string, string>();
            if (query >= 0)
            {
                foreach (string pair in text.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = pair.Split(new[] { '=' }, 2);
                    queryString[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
                }
            }

            page.NavigationContext = new NavigationContext(queryString);
            if (this.Content != null)
            {
                this.backStack.Push(this.Content);
            }

            this.Content = page;
            page.OnNavigatedTo(new NavigationEventArgs());
            return true;
        }

        /// <summary>
        /// A person presses the hardware back key: the page's OnBackKeyPress runs, then, unless
        /// it cancels, the frame goes back to the page before (or shows none).
        /// </summary>
        public void PressBackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            PhoneApplicationPage page = this.Content as PhoneApplicationPage;
            if (page != null)
            {
                page.OnBackKeyPress(e);
            }

            if (!e.Cancel)
            {
                this.Content = this.backStack.Count > 0 ? this.backStack.Pop() : null;
            }
        }

        /// <summary>
        /// Leaving a page raises Unloaded in it; showing one raises Loaded in it.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (oldContent is FrameworkElement)
            {
                ((FrameworkElement)oldContent).RaiseLoaded(false);
            }

            if (newContent is Page)
            {
                ((Page)newContent).NavigationService = new NavigationService(this);
            }

            if (newContent is FrameworkElement)
            {
                ((FrameworkElement)newContent).RaiseLoaded(true);
            }
        }
    }

    /// <summary>
    /// The toolkit's picker: it selects its first item when that item is added.
    /// </summary>
    public class ListPicker : ItemsControl
    {
        private int selectedIndex = -1;

        /// <summary>
        /// An empty picker.
        /// </summary>
        public ListPicker()
        {
            this.Items.CollectionChanged += (sender, e) =>
            {
                if (this.selectedIndex < 0 && e.Action == NotifyCollectionChangedAction.Add)
                {
                    this.SelectedIndex = 0;
                }
            };
        }

        /// <summary>
        /// Raised when the selection changes.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// The index of the selected item, or -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                if (value == this.selectedIndex)
                {
                    return;
                }

                object oldItem = this.SelectedItem;
                this.selectedIndex = value;
                if (this.SelectionChanged != null)
                {
                    this.SelectionChanged(this, new SelectionChangedEventArgs(
                        oldItem == null ? new object[0] : new[] { oldItem },
                        new[] { this.SelectedItem }));
                }
            }
        }

        /// <summary>
        /// The selected item, or null.
        /// </summary>
        public object SelectedItem
        {
            get { return this.selectedIndex < 0 ? null : this.Items[this.selectedIndex]; }
            set { this.SelectedIndex = this.Items.IndexOf(value); }
        }
    }

    /// <summary>
    /// The toolkit's panel that wraps its children into lines.
    /// </summary>
    public class WrapPanel : Panel
    {
        /// <summary>The direction of a line.</summary>
        public Orientation Orientation { get; set; }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    /// <summary>
    /// The items of a looping selector.
    /// </summary>
    public interface ILoopingSelectorDataSource
    {
        /// <summary>
        /// Raised when the selected item changes.
        /// </summary>
        event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>The selected item.</summary>
        object SelectedItem { get; set; }

        /// <summary>
        /// The item after an item.
        /// </summary>
        object GetNext(object relativeTo);

        /// <summary>
        /// The item before an item.
        /// </summary>
        object GetPrevious(object relativeTo);
    }
}

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// The application's service; its State lasts as long as the process.
    /// </summary>
    public class PhoneApplicationService
    {
        private static readonly PhoneApplicationService CurrentService = new PhoneApplicationService();

        private PhoneApplicationService()
        {
            this.State = new Dictionary<string, object>();
        }

        /// <summary>The application's service.</summary>
        public static PhoneApplicationService Current
        {
            get { return CurrentService; }
        }

        /// <summary>The state kept across a deactivation.</summary>
        public IDictionary<string, object> State { get; private set; }
    }
}

namespace System.Windows.Navigation
{
    /// <summary>
    /// Navigates the frame of a page.
    /// </summary>
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        /// <summary>
        /// Navigates the frame to the Uri.
        /// </summary>
        public bool Navigate(Uri source)
        {
            return this.frame.Navigate(source);
        }
    }

    /// <summary>
    /// What a page was navigated to with.
    /// </summary>
    public class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            this.QueryString = queryString;
        }

        /// <summary>The query of the Uri, unescaped.</summary>
        public IDictionary<string, string> QueryString { get; private set; }
    }

    /// <summary>
    /// The data of a navigation.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs()
        {
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}

namespace System.Windows.Documents
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}

namespace System.Windows.Automation.Peers
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}

namespace Microsoft.Devices
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}
