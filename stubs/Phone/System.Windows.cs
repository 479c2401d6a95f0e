// Stand-in for Silverlight's System.Windows on Windows Phone: the application, the element tree and its
// XAML loader. The screen is 480x800: an element with no Width or Height has the screen's size.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            // the phone makes this folder in the app's store for the tiles' pictures
            IsolatedStorageFile.GetUserStoreForApplication().CreateDirectory("Shared/ShellContent");
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event EventHandler Exit;

        public void Terminate()
        {
            // Here Terminate only raises Exit and the process goes on running, whereas on the
            // phone Terminate closes the app.
            Exit?.Invoke(this, EventArgs.Empty);
        }

        // "/assembly;component/path", or a path in the application's own assembly
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = uriResource.OriginalString.TrimStart('/');
            Assembly assembly = Current.GetType().Assembly;
            int component = path.IndexOf(";component/");
            if (component >= 0)
            {
                assembly = Assembly.Load(path.Substring(0, component));
                path = path.Substring(component + ";component/".Length);
            }
            Stream stream = assembly.GetManifestResourceStream(path);
            return stream == null ? null : new StreamResourceInfo(stream);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            using (Stream stream = GetResourceStream(resourceLocator).Stream)
            {
                Build(component, XElement.Load(stream), component);
            }
        }

        static Type FindType(XName name)
        {
            return XamlNamespaces.ClrNamespaces(name.NamespaceName)
                .SelectMany(ns => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + name.LocalName)))
                .First(type => type != null);
        }

        static void Build(object element, XElement xml, object component)
        {
            foreach (XAttribute attribute in xml.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration && attribute.Name.LocalName != "Class")
                {
                    SetAttribute(element, attribute, component);
                }
            }
            foreach (XElement childXml in xml.Elements())
            {
                var child = (UIElement)Activator.CreateInstance(FindType(childXml.Name));
                Build(child, childXml, component);
                if (element is Panel panel)
                {
                    panel.Children.Add(child);
                }
                else
                {
                    ((ContentControl)element).Content = child;
                }
            }
        }

        static void SetAttribute(object element, XAttribute attribute, object component)
        {
            string name = attribute.Name.LocalName;
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                // attached property: Owner.Property calls Owner.SetProperty(element, value)
                MethodInfo setter = FindType(XName.Get(name.Substring(0, dot), attribute.Name.NamespaceName)).GetMethod("Set" + name.Substring(dot + 1));
                setter.Invoke(null, new[] { element, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
                return;
            }
            EventInfo handledEvent = element.GetType().GetEvent(name);
            if (handledEvent != null)
            {
                MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handledEvent.AddEventHandler(element, Delegate.CreateDelegate(handledEvent.EventHandlerType, component, handler));
                return;
            }
            PropertyInfo property = element.GetType().GetProperty(name);
            property.SetValue(element, Convert(attribute.Value, property.PropertyType));
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(Brush))
            {
                // Only a property name of Colors becomes a brush in this stub; Silverlight's XAML
                // also reads hex colors such as #FFFF0000.
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(value).GetValue(null));
            }
            // Other types go through Convert.ChangeType, which throws InvalidCastException for a
            // struct such as Thickness, so Margin="12,0,12,0" cannot be read here, although
            // Silverlight's XAML parses it.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonUp;

        public bool CaptureMouse()
        {
            return true;
        }

        public void ReleaseMouseCapture()
        {
        }

        // the phone's touch input, raised by the example and the tests
        public void RaiseMouseLeftButtonDown(Point position)
        {
            MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs(position));
        }

        public void RaiseMouseMove(Point position)
        {
            MouseMove?.Invoke(this, new MouseEventArgs(position));
        }

        public void RaiseMouseLeftButtonUp(Point position)
        {
            MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs(position));
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double ActualWidth => double.IsNaN(Width) ? 480 : Width;
        public double ActualHeight => double.IsNaN(Height) ? 800 : Height;
        public Thickness Margin { get; set; }
        /// <summary>
        /// Both alignments default to their first member, Left and Top, in this stub; a Silverlight
        /// FrameworkElement defaults to Stretch for both.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        public object FindName(string name)
        {
            if (Name == name)
            {
                return this;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(this); i++)
            {
                object found = (VisualTreeHelper.GetChild(this, i) as FrameworkElement)?.FindName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum Visibility { Visible, Collapsed }
    /// <summary>
    /// These enums are shorter than Silverlight's, which also has HorizontalAlignment.Right and
    /// VerticalAlignment.Center and Stretch.
    /// </summary>
    public enum HorizontalAlignment { Left, Center, Stretch }
    public enum VerticalAlignment { Top, Bottom }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public override string ToString()
        {
            return string.Join(",", new[] { Left, Top, Right, Bottom }.Select(d => d.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }
}
