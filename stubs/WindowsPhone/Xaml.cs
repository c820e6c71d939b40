// Stand-in for Silverlight's XAML loading: builds a component's tree from the XAML that the build
// step (WindowsPhone.targets) embedded, sets its named fields, hooks its handlers and keeps bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] PresentationSpaces = { "System.Windows.Controls", "System.Windows", "System.Windows.Controls.Primitives" };

        internal static void Load(object component, Uri uri)
        {
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(uri.OriginalString.TrimStart('/')))
                Fill(component, XDocument.Load(stream).Root, component);
        }

        internal static object Build(XElement xml, object component)
        {
            var type = Resolve(xml.Name);
            if (type == typeof(DataTemplate))
                return new DataTemplate { Xml = xml, Component = component };
            var element = Activator.CreateInstance(type);
            Fill(element, xml, component);
            return element;
        }

        static void Fill(object element, XElement xml, object component)
        {
            var type = element.GetType();
            foreach (var attribute in xml.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || attribute.Name == X + "Class")
                    continue;
                if (attribute.Name == X + "Name")
                {
                    type.GetProperty("Name")?.SetValue(element, attribute.Value);
                    component.GetType().GetField(attribute.Value, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(component, element);
                    continue;
                }
                var handler = type.GetEvent(attribute.Name.LocalName);
                if (handler != null)
                {
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                    continue;
                }
                // What has no property here (Margin, Grid.Row, FontSize, SystemTray...) is skipped.
                var property = type.GetProperty(attribute.Name.LocalName);
                if (property == null)
                    continue;
                // The text after "{Binding" is taken whole as the source property name, so only
                // the {Binding Prop} form finds a value; Path=, Mode= and Converter= parts are not
                // parsed as Silverlight parses them.
                if (attribute.Value.StartsWith("{Binding"))
                    ((FrameworkElement)element).Bindings.Add(new KeyValuePair<PropertyInfo, string>(property, attribute.Value.Substring(8).TrimEnd('}').Trim()));
                else
                {
                    // A value that fails to convert is dropped and the property keeps its default;
                    // Silverlight's parser throws a XamlParseException instead.
                    try { property.SetValue(element, ConvertTo(attribute.Value, property.PropertyType)); }
                    catch (FormatException) { }
                    catch (ArgumentException) { }
                }
            }
            foreach (var child in xml.Elements())
            {
                var parts = child.Name.LocalName.Split('.');
                if (parts.Length == 1)
                {
                    Add(element, type.GetProperty(type.GetCustomAttribute<ContentPropertyAttribute>(true).Name), Build(child, component));
                    continue;
                }
                var property = type.GetProperty(parts[1]);
                var setter = property == null ? Resolve(XName.Get(parts[0], child.Name.NamespaceName)).GetMethod("Set" + parts[1]) : null;
                foreach (var item in child.Elements())
                {
                    if (property != null)
                        Add(element, property, Build(item, component));
                    else if (setter != null)
                        setter.Invoke(null, new[] { element, Build(item, component) });
                }
            }
        }

        static void Add(object element, PropertyInfo property, object value)
        {
            var list = property.GetValue(element) as IList;
            if (list != null)
                list.Add(value);
            else
                property.SetValue(element, value);
        }

        /// <summary>The default xmlns is Silverlight's; clr-namespace:NS;assembly=A is NS in any loaded assembly.</summary>
        static Type Resolve(XName name)
        {
            var ns = name.NamespaceName;
            var spaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : PresentationSpaces;
            var assembly = ns.Contains("assembly=") ? ", " + ns.Substring(ns.IndexOf("assembly=") + 9) : "";
            foreach (var space in spaces)
            {
                var type = Type.GetType(space + "." + name.LocalName + assembly);
                if (type != null)
                    return type;
                foreach (var loaded in AppDomain.CurrentDomain.GetAssemblies())
                    if ((type = loaded.GetType(space + "." + name.LocalName)) != null)
                        return type;
            }
            throw new InvalidOperationException("Unknown XAML element " + name);
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                return Enum.Parse(type, (string)value);
            if (type == typeof(Uri))
                return new Uri((string)value, UriKind.RelativeOrAbsolute);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
