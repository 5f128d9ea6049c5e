// Stand-in for Silverlight's dependency property system (System.Windows): values kept per object,
// the default until set, and the changed callback raised only on a change.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Called when a dependency property's value changes.
    /// </summary>
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    /// <summary>
    /// An object that holds dependency property values.
    /// </summary>
    public class DependencyObject
    {
        private static readonly Dispatcher SharedDispatcher = new Dispatcher();

        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        /// <summary>
        /// The dispatcher of the UI thread.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return SharedDispatcher; }
        }

        /// <summary>
        /// Returns the value set, or the property's default.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            return this.values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        /// <summary>
        /// Sets the value; the property's callback runs when the value changes.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = this.GetValue(dp);
            this.values[dp] = value;
            if (!object.Equals(oldValue, value) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, value));
            }
        }
    }

    /// <summary>
    /// A registered dependency property.
    /// </summary>
    public class DependencyProperty
    {
        private DependencyProperty(Type propertyType, PropertyMetadata metadata)
        {
            this.Metadata = metadata;
            this.DefaultValue = metadata != null && metadata.DefaultValue != null ? metadata.DefaultValue
                : propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }

        internal PropertyMetadata Metadata { get; private set; }

        internal object DefaultValue { get; private set; }

        /// <summary>
        /// Registers a property; the metadata may be null.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(propertyType, typeMetadata);
        }
    }

    /// <summary>
    /// The default value and changed callback of a dependency property.
    /// </summary>
    public class PropertyMetadata
    {
        /// <summary>
        /// Metadata with a default value.
        /// </summary>
        public PropertyMetadata(object defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Metadata with a default value and a changed callback.
        /// </summary>
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.DefaultValue = defaultValue;
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        internal object DefaultValue { get; private set; }

        internal PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    /// <summary>
    /// The old and new value of a changed dependency property.
    /// </summary>
    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// The value before the change.
        /// </summary>
        public object OldValue { get; private set; }

        /// <summary>
        /// The value after the change.
        /// </summary>
        public object NewValue { get; private set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue; here every action runs at once.
    /// </summary>
    public class Dispatcher
    {
        internal Dispatcher()
        {
        }

        /// <summary>
        /// Runs the action at once.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            a();
        }
    }
}
