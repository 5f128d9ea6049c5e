// Stand-in for Silverlight's element tree (System.Windows): parents and children, Loaded and
// Unloaded, names, and a layout that draws nothing (Measure and Arrange only record sizes).
using System.Collections.Generic;
using System.Windows.Input;

namespace System.Windows
{
    /// <summary>
    /// Handles a routed event.
    /// </summary>
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>
    /// The data of a routed event.
    /// </summary>
    public class RoutedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Whether an element shows.
    /// </summary>
    public enum Visibility
    {
        /// <summary>Shown.</summary>
        Visible,

        /// <summary>Not shown, and takes no room.</summary>
        Collapsed
    }

    /// <summary>
    /// Horizontal placement in the parent.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>At the left.</summary>
        Left,

        /// <summary>In the middle.</summary>
        Center,

    }

    /// <summary>
    /// Vertical placement in the parent.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>At the top.</summary>
        Top,

        /// <summary>In the middle.</summary>
        Center,

    }

    /// <summary>
    /// A width and a height.
    /// </summary>
    public struct Size
    {
        /// <summary>
        /// A size.
        /// </summary>
        public Size(double width, double height) : this()
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>The width.</summary>
        public double Width { get; set; }

        /// <summary>The height.</summary>
        public double Height { get; set; }
    }

    /// <summary>
    /// A rectangle.
    /// </summary>
    public struct Rect
    {
        /// <summary>
        /// A rectangle at x, y.
        /// </summary>
        public Rect(double x, double y, double width, double height) : this()
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>The width.</summary>
        public double Width { get; set; }

        /// <summary>The height.</summary>
        public double Height { get; set; }
    }

    /// <summary>
    /// The four sides of a frame or margin; nothing is laid out, so they are not kept.
    /// </summary>
    public struct Thickness
    {
        /// <summary>
        /// The same value on every side.
        /// </summary>
        public Thickness(double uniformLength)
        {
        }

        /// <summary>
        /// Left, top, right and bottom.
        /// </summary>
        public Thickness(double left, double top, double right, double bottom)
        {
        }
    }

    /// <summary>
    /// Whether a grid length is automatic or a share of the rest.
    /// </summary>
    public enum GridUnitType
    {
        /// <summary>Sized to the content.</summary>
        Auto,

        /// <summary>A share of the room left.</summary>
        Star
    }

    /// <summary>
    /// The height of a grid row; nothing is laid out, so it is not kept.
    /// </summary>
    public struct GridLength
    {
        /// <summary>
        /// A length of a unit.
        /// </summary>
        public GridLength(double value, GridUnitType type)
        {
        }
    }

    /// <summary>
    /// An element of the tree.
    /// </summary>
    public class UIElement : DependencyObject
    {
        private static readonly IList<UIElement> NoChildren = new UIElement[0];

        /// <summary>
        /// An element, visible, opaque and hit-testable.
        /// </summary>
        public UIElement()
        {
            this.Opacity = 1;
            this.IsHitTestVisible = true;
        }

        /// <summary>
        /// Raised when the element is tapped.
        /// </summary>
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>
        /// Raised when the element gets the focus.
        /// </summary>
        public event RoutedEventHandler GotFocus;

        /// <summary>
        /// Raised when the element loses the focus.
        /// </summary>
        public event RoutedEventHandler LostFocus;

        /// <summary>Whether the element shows.</summary>
        public Visibility Visibility { get; set; }

        /// <summary>The opacity, from 0 to 1.</summary>
        public double Opacity { get; set; }

        /// <summary>Whether the element takes taps.</summary>
        public bool IsHitTestVisible { get; set; }

        /// <summary>The size that the last Measure asked for.</summary>
        public Size DesiredSize { get; private set; }

        /// <summary>The size that the last Arrange gave.</summary>
        public Size RenderSize { get; private set; }

        /// <summary>
        /// The element's children in the tree.
        /// </summary>
        internal virtual IList<UIElement> TreeChildren
        {
            get { return NoChildren; }
        }

        /// <summary>
        /// The element's Width and Height where set, else the size given.
        /// </summary>
        public void Measure(Size availableSize)
        {
            FrameworkElement element = this as FrameworkElement;
            this.DesiredSize = new Size(
                element != null && !double.IsNaN(element.Width) ? element.Width : availableSize.Width,
                element != null && !double.IsNaN(element.Height) ? element.Height : availableSize.Height);
        }

        /// <summary>
        /// Gives the element the size of the rectangle.
        /// </summary>
        public void Arrange(Rect finalRect)
        {
            this.RenderSize = new Size(finalRect.Width, finalRect.Height);
        }

        /// <summary>
        /// Nothing is laid out or drawn.
        /// </summary>
        public void UpdateLayout()
        {
        }

        /// <summary>
        /// A person taps the element: raises Tap.
        /// </summary>
        public void PerformTap()
        {
            if (this.Tap != null)
            {
                this.Tap(this, new GestureEventArgs());
            }
        }

        internal void RaiseFocus(bool got)
        {
            RoutedEventHandler handler = got ? this.GotFocus : this.LostFocus;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }

    /// <summary>
    /// An element with size, margin, name, resources and data context.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        private UIElement singleChild;

        /// <summary>
        /// An element with no set size.
        /// </summary>
        public FrameworkElement()
        {
            this.Width = double.NaN;
            this.Height = double.NaN;
            this.Resources = new ResourceDictionary();
        }

        /// <summary>
        /// Raised when the element is shown.
        /// </summary>
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Raised when the element is no longer shown.
        /// </summary>
        public event RoutedEventHandler Unloaded;

        /// <summary>The width; NaN when not set.</summary>
        public double Width { get; set; }

        /// <summary>The height; NaN when not set.</summary>
        public double Height { get; set; }

        /// <summary>The outer margin.</summary>
        public Thickness Margin { get; set; }

        /// <summary>The horizontal placement.</summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>The vertical placement.</summary>
        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>The element's name.</summary>
        public string Name { get; set; }

        /// <summary>The element's resources.</summary>
        public ResourceDictionary Resources { get; set; }

        /// <summary>The object that bindings read.</summary>
        public object DataContext { get; set; }

        /// <summary>The parent in the tree.</summary>
        public DependencyObject Parent { get; internal set; }

        /// <summary>
        /// The one child of an element that holds one; setting it makes this element its parent.
        /// </summary>
        internal UIElement SingleChild
        {
            get
            {
                return this.singleChild;
            }

            set
            {
                this.Adopt(this.singleChild, value);
                this.singleChild = value;
            }
        }

        internal override IList<UIElement> TreeChildren
        {
            get { return this.singleChild == null ? base.TreeChildren : new[] { this.singleChild }; }
        }

        /// <summary>
        /// The names that the element's XAML registered.
        /// </summary>
        internal Dictionary<string, object> Names { get; set; }

        /// <summary>
        /// The object named in the element's XAML, else the element below it of that Name.
        /// </summary>
        public object FindName(string name)
        {
            object found;
            if (this.Names != null && this.Names.TryGetValue(name, out found))
            {
                return found;
            }

            foreach (UIElement child in this.TreeChildren)
            {
                FrameworkElement element = child as FrameworkElement;
                if (element == null)
                {
                    continue;
                }

                if (element.Name == name)
                {
                    return element;
                }

                found = element.Names == null ? element.FindName(name) : null;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Raises Loaded or Unloaded on the element and on each element below it.
        /// </summary>
        internal void RaiseLoaded(bool loaded)
        {
            RoutedEventHandler handler = loaded ? this.Loaded : this.Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }

            foreach (UIElement child in new List<UIElement>(this.TreeChildren))
            {
                FrameworkElement element = child as FrameworkElement;
                if (element != null)
                {
                    element.RaiseLoaded(loaded);
                }
            }
        }

        /// <summary>
        /// Makes this element the child's parent, and the old child's parent none.
        /// </summary>
        internal void Adopt(UIElement oldChild, UIElement newChild)
        {
            if (oldChild is FrameworkElement)
            {
                ((FrameworkElement)oldChild).Parent = null;
            }

            if (newChild is FrameworkElement)
            {
                ((FrameworkElement)newChild).Parent = this;
            }
        }
    }

    /// <summary>
    /// Resources by key.
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// A style of the XAML (its setters are not applied).
    /// </summary>
    public class Style : DependencyObject
    {
    }

    /// <summary>
    /// A setter of a style in the XAML.
    /// </summary>
    public class Setter : DependencyObject
    {
    }

    /// <summary>
    /// The buttons a message box shows.
    /// </summary>
    public enum MessageBoxButton
    {
        /// <summary>OK alone.</summary>
        OK
    }

    /// <summary>
    /// The button a person pressed in a message box.
    /// </summary>
    public enum MessageBoxResult
    {
        /// <summary>None.</summary>
        None,

        /// <summary>OK.</summary>
        OK
    }

    /// <summary>
    /// The phone's message box: writes to standard output and answers OK.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Shows a text.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// Shows a text under a caption.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// The data of a tap.
    /// </summary>
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}
