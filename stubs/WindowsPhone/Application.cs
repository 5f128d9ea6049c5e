// Stand-in for Silverlight's Application (System.Windows) and its XAML loading: LoadComponent
// builds a component's embedded XAML on the component itself. Each element is made from its type,
// x:Name registers it, *.Resources children go into Resources, an attribute naming an event hooks
// the component's method, and plain values set the properties that the stand-in has. Markup
// extensions and properties the stand-in lacks are left alone; an unknown type fails the load.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// The running app.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Makes the app the current one.
        /// </summary>
        public Application()
        {
            this.Resources = new ResourceDictionary();
            Current = this;
        }

        /// <summary>The app made last.</summary>
        public static Application Current { get; private set; }

        /// <summary>The app's resources.</summary>
        public ResourceDictionary Resources { get; set; }

        /// <summary>
        /// Builds the XAML at "/Assembly;component/path.xaml" on the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Fill(component, XamlLoader.Read(resourceLocator.OriginalString), component, component as FrameworkElement);
        }
    }

    /// <summary>
    /// Reads the XAML embedded under its component path and builds objects from it.
    /// </summary>
    internal static class XamlLoader
    {
        private const string ComponentMark = ";component/";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Shapes"
        };

        /// <summary>
        /// The class that the XAML at a component path names, or null when the path names none.
        /// </summary>
        internal static Type GetClass(string path)
        {
            Assembly assembly = FindAssembly(path);
            if (assembly == null)
            {
                return null;
            }

            return assembly.GetType(Read(path).Attribute(X + "Class").Value, true);
        }

        /// <summary>
        /// The root element of the XAML at "/Assembly;component/path.xaml".
        /// </summary>
        internal static XElement Read(string path)
        {
            Assembly assembly = FindAssembly(path);
            string name = path.Substring(path.IndexOf(ComponentMark, StringComparison.Ordinal) + ComponentMark.Length);
            Stream stream = assembly == null ? null : assembly.GetManifestResourceStream(name);
            if (stream == null)
            {
                throw new IOException("No XAML resource at " + path);
            }

            using (stream)
            {
                return XDocument.Load(stream).Root;
            }
        }

        /// <summary>
        /// Sets the element's attributes on the target and adds its children to it.
        /// </summary>
        internal static void Fill(object target, XElement element, object component, FrameworkElement scope)
        {
            XAttribute name = element.Attribute(X + "Name");
            if (name != null && scope != null)
            {
                scope.Names = scope.Names ?? new Dictionary<string, object>();
                scope.Names[name.Value] = target;
                if (target is FrameworkElement)
                {
                    ((FrameworkElement)target).Name = name.Value;
                }
            }

            foreach (XAttribute attribute in element.Attributes())
            {
                string member = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None ||
                    member.Contains(".") || attribute.Value.StartsWith("{", StringComparison.Ordinal))
                {
                    continue;
                }

                EventInfo eventInfo = target.GetType().GetEvent(member);
                PropertyInfo property = target.GetType().GetProperty(member);
                if (eventInfo != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    eventInfo.AddEventHandler(target, handler.CreateDelegate(eventInfo.EventHandlerType, component));
                }
                else if (property != null && property.CanWrite)
                {
                    property.SetValue(target, ConvertValue(attribute.Value, property.PropertyType));
                }
            }

            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    Add(target, new[] { "Children", "Child", "Content" }, Create(child, component, scope), child);
                    continue;
                }

                foreach (XElement item in child.Elements())
                {
                    Add(target, new[] { child.Name.LocalName.Substring(dot + 1) }, Create(item, component, scope), item);
                }
            }
        }

        private static object Create(XElement element, object component, FrameworkElement scope)
        {
            object created = Activator.CreateInstance(ResolveType(element.Name));
            Fill(created, element, component, scope);
            return created;
        }

        /// <summary>
        /// Puts the value into the first of the target's properties that it has: into a
        /// dictionary under x:Key or x:Name, into a list, or as the value.
        /// </summary>
        private static void Add(object target, string[] propertyNames, object value, XElement element)
        {
            PropertyInfo property = propertyNames.Select(n => target.GetType().GetProperty(n)).FirstOrDefault(p => p != null);
            if (property == null)
            {
                return;
            }

            object current = property.GetValue(target);
            if (current is IDictionary)
            {
                XAttribute key = element.Attribute(X + "Key") ?? element.Attribute(X + "Name");
                ((IDictionary)current)[key.Value] = value;
            }
            else if (current is IList)
            {
                ((IList)current).Add(value);
            }
            else if (property.CanWrite)
            {
                property.SetValue(target, value);
            }
        }

        private static Type ResolveType(XName name)
        {
            IEnumerable<string> fullNames;
            string namespaceName = name.NamespaceName;
            if (namespaceName == Presentation)
            {
                fullNames = PresentationNamespaces.Select(n => n + "." + name.LocalName);
            }
            else
            {
                string[] parts = namespaceName.Replace("clr-namespace:", string.Empty).Split(';');
                if (parts.Length > 1)
                {
                    try
                    {
                        Assembly.Load(parts[1].Replace("assembly=", string.Empty));
                    }
                    catch (IOException)
                    {
                    }
                }

                fullNames = new[] { parts[0] + "." + name.LocalName };
            }

            foreach (string fullName in fullNames)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(fullName);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }

            throw new InvalidOperationException("Unknown XAML type " + name);
        }

        private static Assembly FindAssembly(string path)
        {
            int mark = path.IndexOf(ComponentMark, StringComparison.Ordinal);
            if (mark < 0)
            {
                return null;
            }

            string assemblyName = path.Substring(0, mark).TrimStart('/');
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName) ?? Assembly.Load(assemblyName);
        }

        private static object ConvertValue(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            if (type.IsPrimitive)
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            if (type == typeof(Thickness))
            {
                return new Thickness();
            }

            if (type == typeof(Brush))
            {
                return new SolidColorBrush();
            }

            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }

            if (type == typeof(GridLength))
            {
                return new GridLength(1, text == "Auto" ? GridUnitType.Auto : GridUnitType.Star);
            }

            throw new NotSupportedException("No XAML conversion to " + type);
        }
    }
}
