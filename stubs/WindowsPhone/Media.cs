// Stand-in for Silverlight's media, animation, shapes and data types (System.Windows.Media,
// .Animation, System.Windows.Shapes, System.Windows.Data): plain values with no drawing; a
// storyboard has no clock and completes as soon as it begins.
using System.Collections.Generic;
using System.Globalization;

namespace System.Windows.Media
{
    /// <summary>
    /// A color; nothing is drawn, so it is not kept.
    /// </summary>
    public struct Color
    {
        /// <summary>
        /// A color of alpha, red, green and blue.
        /// </summary>
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color();
        }
    }

    /// <summary>
    /// What paints an area.
    /// </summary>
    public class Brush : DependencyObject
    {
    }

    /// <summary>
    /// A brush of one color.
    /// </summary>
    public class SolidColorBrush : Brush
    {
        /// <summary>
        /// A brush of no color.
        /// </summary>
        public SolidColorBrush()
        {
        }

        /// <summary>
        /// A brush of a color.
        /// </summary>
        public SolidColorBrush(Color color)
        {
        }
    }

    /// <summary>
    /// What an Image shows.
    /// </summary>
    public class ImageSource : DependencyObject
    {
    }

    /// <summary>
    /// How content fills its room.
    /// </summary>
    public enum Stretch
    {
        /// <summary>At its own size.</summary>
        None,

        /// <summary>Filling the room, ratio not kept.</summary>
        Fill,

        /// <summary>Fitting in the room, ratio kept.</summary>
        Uniform,

        /// <summary>Covering the room, ratio kept.</summary>
        UniformToFill
    }

    /// <summary>
    /// Walks the element tree.
    /// </summary>
    public static class VisualTreeHelper
    {
        /// <summary>
        /// The element's parent, or null.
        /// </summary>
        public static DependencyObject GetParent(DependencyObject reference)
        {
            FrameworkElement element = reference as FrameworkElement;
            return element == null ? null : element.Parent;
        }

        /// <summary>
        /// A panel's child at the index, or a content holder's content at 0; past the end it
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            UIElement element = reference as UIElement;
            IList<UIElement> children = element == null ? new UIElement[0] : element.TreeChildren;
            if (childIndex < 0 || childIndex >= children.Count)
            {
                throw new ArgumentOutOfRangeException("childIndex");
            }

            return children[childIndex];
        }
    }

    /// <summary>
    /// A transform of an element (not applied).
    /// </summary>
    public class Transform : DependencyObject
    {
    }

    /// <summary>
    /// A rotation (not applied).
    /// </summary>
    public class RotateTransform : Transform
    {
    }

    /// <summary>
    /// A move (not applied).
    /// </summary>
    public class TranslateTransform : Transform
    {
    }

    /// <summary>
    /// A rectangle clip of the XAML (not applied).
    /// </summary>
    public class RectangleGeometry : DependencyObject
    {
    }

    /// <summary>
    /// A 3-D projection of the XAML (not applied).
    /// </summary>
    public class PlaneProjection : DependencyObject
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// A group of animations, with no clock: Begin completes at once.
    /// </summary>
    public class Storyboard : DependencyObject
    {
        /// <summary>
        /// Raised when the storyboard ends.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Starts the storyboard; it completes at once.
        /// </summary>
        public void Begin()
        {
            if (this.Completed != null)
            {
                this.Completed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops the storyboard; nothing that code reads changes.
        /// </summary>
        public void Stop()
        {
        }
    }

    /// <summary>
    /// An animation of a number in the XAML.
    /// </summary>
    public class DoubleAnimation : DependencyObject
    {
    }

    /// <summary>
    /// An animation of a color in the XAML.
    /// </summary>
    public class ColorAnimation : DependencyObject
    {
    }
}

namespace System.Windows.Shapes
{
    /// <summary>
    /// A rectangle shape of the XAML (not drawn).
    /// </summary>
    public class Rectangle : FrameworkElement
    {
    }

    /// <summary>
    /// An ellipse shape of the XAML (not drawn).
    /// </summary>
    public class Ellipse : FrameworkElement
    {
    }

    /// <summary>
    /// A path shape of the XAML (not drawn).
    /// </summary>
    public class Path : FrameworkElement
    {
    }
}

namespace System.Windows.Data
{
    /// <summary>
    /// Converts a bound value.
    /// </summary>
    public interface IValueConverter
    {
        /// <summary>
        /// Converts the source value for the target.
        /// </summary>
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Converts the target value back for the source.
        /// </summary>
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
