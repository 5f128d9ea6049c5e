// Stand-in for Silverlight's controls (System.Windows.Controls and its Primitives): panels and
// content holders that set their children's parent, and the controls that src/ and its XAML use.
// A press, a focus or a check is one member each; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    /// <summary>
    /// The direction in which a panel stacks.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Top to bottom.</summary>
        Vertical,

        /// <summary>Left to right.</summary>
        Horizontal
    }

    /// <summary>
    /// The data of a change of selection.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The items taken out of and put into the selection.
        /// </summary>
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            this.RemovedItems = removedItems;
            this.AddedItems = addedItems;
        }

        /// <summary>The items no longer selected.</summary>
        public IList RemovedItems { get; private set; }

        /// <summary>The items newly selected.</summary>
        public IList AddedItems { get; private set; }
    }

    /// <summary>
    /// The children of a panel; each one's parent is the panel.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        /// <summary>Adds a child at an index.</summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            this.owner.Adopt(null, item);
        }

        /// <summary>Takes out the child at an index.</summary>
        protected override void RemoveItem(int index)
        {
            this.owner.Adopt(this[index], null);
            base.RemoveItem(index);
        }

        /// <summary>Replaces the child at an index.</summary>
        protected override void SetItem(int index, UIElement item)
        {
            this.owner.Adopt(this[index], item);
            base.SetItem(index, item);
        }

        /// <summary>Takes out every child.</summary>
        protected override void ClearItems()
        {
            foreach (UIElement item in this)
            {
                this.owner.Adopt(item, null);
            }

            base.ClearItems();
        }
    }

    /// <summary>
    /// An element that holds children.
    /// </summary>
    public class Panel : FrameworkElement
    {
        /// <summary>
        /// An empty panel.
        /// </summary>
        public Panel()
        {
            this.Children = new UIElementCollection(this);
        }

        /// <summary>The children.</summary>
        public UIElementCollection Children { get; private set; }

        /// <summary>The background.</summary>
        public Brush Background { get; set; }

        internal override IList<UIElement> TreeChildren
        {
            get { return this.Children; }
        }
    }

    /// <summary>
    /// A row of a grid.
    /// </summary>
    public class RowDefinition : DependencyObject
    {
        /// <summary>The row's height.</summary>
        public GridLength Height { get; set; }
    }

    /// <summary>
    /// A panel of rows.
    /// </summary>
    public class Grid : Panel
    {
        private static readonly DependencyProperty RowProperty = DependencyProperty.Register("Row", typeof(int), typeof(Grid), null);
        private static readonly DependencyProperty RowSpanProperty = DependencyProperty.Register("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        /// <summary>
        /// A grid with no rows.
        /// </summary>
        public Grid()
        {
            this.RowDefinitions = new List<RowDefinition>();
        }

        /// <summary>The rows.</summary>
        public List<RowDefinition> RowDefinitions { get; private set; }

        /// <summary>Puts an element in a row.</summary>
        public static void SetRow(UIElement element, int value)
        {
            element.SetValue(RowProperty, value);
        }

        /// <summary>Lets an element span rows.</summary>
        public static void SetRowSpan(UIElement element, int value)
        {
            element.SetValue(RowSpanProperty, value);
        }
    }

    /// <summary>
    /// A panel that stacks its children.
    /// </summary>
    public class StackPanel : Panel
    {
        /// <summary>The direction of the stack.</summary>
        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// A panel of placed children.
    /// </summary>
    public class Canvas : Panel
    {
    }

    /// <summary>
    /// An element that frames one child.
    /// </summary>
    public class Border : FrameworkElement
    {
        /// <summary>The frame's brush.</summary>
        public Brush BorderBrush { get; set; }

        /// <summary>The frame's width.</summary>
        public Thickness BorderThickness { get; set; }

        /// <summary>The background.</summary>
        public Brush Background { get; set; }

        /// <summary>The framed element.</summary>
        public UIElement Child
        {
            get { return this.SingleChild; }
            set { this.SingleChild = value; }
        }
    }

    /// <summary>
    /// An element that scales one child.
    /// </summary>
    public class Viewbox : Border
    {
    }

    /// <summary>
    /// An element that shows an image.
    /// </summary>
    public class Image : FrameworkElement
    {
        /// <summary>The image shown.</summary>
        public ImageSource Source { get; set; }

        /// <summary>How the image fills the element.</summary>
        public Stretch Stretch { get; set; }
    }

    /// <summary>
    /// An element that shows text.
    /// </summary>
    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// An empty text.
        /// </summary>
        public TextBlock()
        {
            this.Text = string.Empty;
        }

        /// <summary>The text.</summary>
        public string Text { get; set; }

        /// <summary>The text's brush.</summary>
        public Brush Foreground { get; set; }

        /// <summary>The text's size.</summary>
        public double FontSize { get; set; }
    }

    /// <summary>
    /// An element that a person uses.
    /// </summary>
    public class Control : FrameworkElement
    {
        private static Control focused;

        /// <summary>
        /// An enabled control.
        /// </summary>
        public Control()
        {
            this.IsEnabled = true;
        }

        /// <summary>Whether the control takes input.</summary>
        public bool IsEnabled { get; set; }

        /// <summary>The text's brush.</summary>
        public Brush Foreground { get; set; }

        /// <summary>
        /// Gives this control the focus: LostFocus on the one that had it, then GotFocus on this.
        /// </summary>
        public bool Focus()
        {
            Control previous = focused;
            focused = this;
            if (previous != null && previous != this)
            {
                previous.RaiseFocus(false);
            }

            this.RaiseFocus(true);
            return true;
        }
    }

    /// <summary>
    /// A control that holds one content.
    /// </summary>
    public class ContentControl : Control
    {
        private object content;

        /// <summary>The content.</summary>
        public object Content
        {
            get
            {
                return this.content;
            }

            set
            {
                object oldContent = this.content;
                this.content = value;
                this.SingleChild = value as UIElement;
                this.OnContentChanged(oldContent, value);
            }
        }

        /// <summary>
        /// Called when the content has changed.
        /// </summary>
        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }
    }

    /// <summary>
    /// A control made of other elements.
    /// </summary>
    public class UserControl : Control
    {
        /// <summary>The root element.</summary>
        public UIElement Content
        {
            get { return this.SingleChild; }
            set { this.SingleChild = value; }
        }
    }

    /// <summary>
    /// A page that a frame shows.
    /// </summary>
    public class Page : UserControl
    {
        /// <summary>Navigates the frame that shows this page.</summary>
        public NavigationService NavigationService { get; internal set; }

        /// <summary>The query of the page's URI.</summary>
        public NavigationContext NavigationContext { get; internal set; }

        /// <summary>
        /// Called once the frame shows the page.
        /// </summary>
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    /// <summary>
    /// A control of text input.
    /// </summary>
    public class TextBox : Control
    {
        /// <summary>
        /// An empty text box.
        /// </summary>
        public TextBox()
        {
            this.Text = string.Empty;
        }

        /// <summary>The text.</summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// A control that lists items.
    /// </summary>
    public class ItemsControl : Control
    {
        /// <summary>
        /// A list with no items.
        /// </summary>
        public ItemsControl()
        {
            this.Items = new ObservableCollection<object>();
        }

        /// <summary>The items added one by one.</summary>
        public ObservableCollection<object> Items { get; private set; }

        /// <summary>The items shown, when given as a whole.</summary>
        public IEnumerable ItemsSource { get; set; }
    }

    /// <summary>
    /// A list of items.
    /// </summary>
    public class ListBox : ItemsControl
    {
    }

    /// <summary>
    /// A push button.
    /// </summary>
    public class Button : Primitives.ButtonBase
    {
    }

    /// <summary>
    /// A box that is checked or not.
    /// </summary>
    public class CheckBox : Primitives.ToggleButton
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// A control that a person presses.
    /// </summary>
    public class ButtonBase : ContentControl
    {
        /// <summary>
        /// Raised when the button is pressed.
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// A person presses the button: raises Click unless it is disabled.
        /// </summary>
        public void PerformClick()
        {
            if (this.IsEnabled && this.Click != null)
            {
                this.Click(this, new RoutedEventArgs());
            }
        }
    }

    /// <summary>
    /// A button that is checked or not.
    /// </summary>
    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;

        /// <summary>
        /// Raised when the button becomes checked.
        /// </summary>
        public event RoutedEventHandler Checked;

        /// <summary>
        /// Raised when the button becomes unchecked.
        /// </summary>
        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// Whether it is checked; a change raises Checked or Unchecked.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                RoutedEventHandler handler = value == true ? this.Checked : this.Unchecked;
                if (handler != null)
                {
                    handler(this, new RoutedEventArgs());
                }
            }
        }
    }
}
