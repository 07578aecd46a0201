// Stand-in for the Windows Phone 8 runtime: reads the XAML that the markup compiler embedded in the app, for
// Application.LoadComponent and for navigation.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// The embedded XAML at "/assembly;component/path" or at a plain relative path, the path compared
        /// without regard to case as the phone does; null when there is none.
        /// </summary>
        internal static XDocument Read(Assembly assembly, Uri uri)
        {
            string path = uri.OriginalString;
            int component = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            path = component >= 0 ? path.Substring(component + ";component/".Length) : path.TrimStart('/');
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            if (name == null)
                return null;
            using (Stream stream = assembly.GetManifestResourceStream(name))
                return XDocument.Load(stream);
        }

        /// <summary>
        /// Makes the elements of the component's XAML that have a stand-in type, sets their attributes, names
        /// them in the component and puts x:Key objects in Application.Resources.
        /// </summary>
        internal static void Load(object component, Uri uri)
        {
            XDocument xaml = Read(component.GetType().Assembly, uri);
            if (xaml == null)
                throw new IOException("No XAML at " + uri);
            Set(component, xaml.Root, component);
            Walk(xaml.Root, component, component);
        }

        private static void Walk(XElement parent, object owner, object component)
        {
            FrameworkElement scope = component as FrameworkElement;
            foreach (XElement e in parent.Elements())
            {
                if (e.Name.LocalName.EndsWith(".ItemTemplate"))
                {
                    ((ListBox)owner).ItemTemplate = e;
                    continue;
                }
                object element = Create(e, component);
                if (element != null)
                {
                    Set(element, e, component);
                    string key = (string)e.Attribute(X + "Key");
                    string name = (string)e.Attribute(X + "Name");
                    if (key != null)
                        Application.Current.Resources[key] = element;
                    if (parent.Name.LocalName.EndsWith(".ApplicationLifetimeObjects"))
                        Application.Current.ApplicationLifetimeObjects.Add(element);
                    if (scope != null)
                    {
                        scope.elements.Add(element);
                        if (name != null)
                            scope.names[name] = element;
                    }
                }
                Walk(e, element ?? owner, component);
            }
        }

        /// <summary>
        /// The element's stand-in type from its XML namespace ("clr-namespace:NS;…" or the default one for
        /// System.Windows.Controls), in the stand-in or in the app; null for layout only.
        /// </summary>
        private static object Create(XElement e, object component)
        {
            string ns = e.Name.NamespaceName;
            if (ns.StartsWith("clr-namespace:"))
                ns = ns.Substring("clr-namespace:".Length).Split(';')[0];
            else if (ns == Presentation)
                ns = "System.Windows.Controls";
            else
                return null;
            string name = ns + "." + e.Name.LocalName;
            Type type = typeof(Application).Assembly.GetType(name) ?? component.GetType().Assembly.GetType(name);
            return type == null ? null : Activator.CreateInstance(type);
        }

        /// <summary>
        /// Hooks each event attribute to the component's method of that name, and sets each literal or
        /// {Binding Path=…, Source={StaticResource …}} attribute on the property of that name.
        /// </summary>
        private static void Set(object element, XElement e, object component)
        {
            foreach (XAttribute a in e.Attributes().Where(a => a.Name.Namespace == XNamespace.None))
            {
                EventInfo handler = element.GetType().GetEvent(a.Name.LocalName);
                if (handler != null)
                {
                    MethodInfo method = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
                    continue;
                }
                PropertyInfo property = element.GetType().GetProperty(a.Name.LocalName);
                object value = a.Value.StartsWith("{Binding") ? Bind(a.Value) : a.Value;
                if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
                    property.SetValue(element, value);
            }
        }

        private static object Bind(string binding)
        {
            Match m = Regex.Match(binding, @"Path=([\w.]+), Source=\{StaticResource (\w+)\}");
            if (!m.Success)
                return null;
            object value = Application.Current.Resources[m.Groups[2].Value];
            foreach (string step in m.Groups[1].Value.Split('.'))
                value = value.GetType().GetProperty(step).GetValue(value);
            return value;
        }
    }
}
