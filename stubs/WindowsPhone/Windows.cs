// Stand-in for Silverlight on Windows Phone 7.1 (System.Windows): the element tree, the application,
// the message box, input, navigation and dispatcher types and HttpUtility that the two parts call. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

[assembly: InternalsVisibleTo("PhoneHost")]
[assembly: InternalsVisibleTo("Tests")]

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal void Tap()
        {
            MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        internal FrameworkElement Parent;
        internal ContextMenu Menu;
        internal readonly List<KeyValuePair<PropertyInfo, string>> Bindings = new List<KeyValuePair<PropertyInfo, string>>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public event RoutedEventHandler Loaded;
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        /// <summary>Inherited down the tree; setting it refreshes the bindings below.</summary>
        public object DataContext
        {
            get { return dataContext ?? Parent?.DataContext; }
            set { dataContext = value; UpdateBindings(); }
        }

        internal virtual IEnumerable<FrameworkElement> Kids
        {
            get { return Menu == null ? Enumerable.Empty<FrameworkElement>() : new FrameworkElement[] { Menu }; }
        }

        internal IEnumerable<FrameworkElement> Tree
        {
            get { return new[] { this }.Concat(Kids.SelectMany(k => k.Tree)); }
        }

        /// <summary>Part of the page that the frame shows.</summary>
        internal virtual bool IsLive { get { return Parent != null && Parent.IsLive; } }

        internal void Adopt(UIElement child)
        {
            var element = (FrameworkElement)child;
            element.Parent = this;
            element.UpdateBindings();
            if (IsLive)
                element.RaiseLoaded();
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (var kid in Kids.ToList())
                kid.RaiseLoaded();
        }

        /// <summary>
        /// Bindings are copied only when DataContext is set or an element is adopted; Silverlight
        /// also updates a bound target when a source implementing INotifyPropertyChanged raises
        /// PropertyChanged.
        /// </summary>
        internal void UpdateBindings()
        {
            var source = DataContext;
            if (source != null)
                foreach (var binding in Bindings)
                    binding.Key.SetValue(this, XamlLoader.ConvertTo(source.GetType().GetProperty(binding.Value)?.GetValue(source), binding.Key.PropertyType));
            foreach (var kid in Kids)
                kid.UpdateBindings();
        }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler Exit;

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { OK, Cancel }

    public static class MessageBox
    {
        /// <summary>Prints caption and text; the user answers OK.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("MessageBox [" + caption + "] " + messageBoxText);
            // OK comes back even for OKCancel, so a caller's Cancel branch never runs here;
            // Silverlight returns the button the user pressed.
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Always the origin here; Silverlight gives the pointer position relative to relativeTo.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return new Point(); }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Navigation
{
    public class NavigationFailedEventArgs : EventArgs { }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public sealed class NavigationService
    {
        internal PhoneApplicationFrame Frame;

        public bool Navigate(Uri source) { return Frame.Navigate(source); }

        public void GoBack() { Frame.GoBack(); }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Work from other threads waits here until the host's UI loop runs it.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public void BeginInvoke(Action a) { queue.Enqueue(a); }

        internal static void Run()
        {
            Action a;
            while (queue.TryDequeue(out a))
                a();
        }
    }

    public class DispatcherTimer
    {
        Timer timer;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            timer = new Timer(_ => Dispatcher.Current.BeginInvoke(() => Tick?.Invoke(this, EventArgs.Empty)), null, Interval, Interval);
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string value) { return WebUtility.UrlEncode(value); }
    }
}
