// Stand-in for the Windows Phone 7.1 SDK (Microsoft.Phone.*) and the phone toolkit's controls: pages
// and the frame, the WebBrowser without a renderer, tasks that print what the phone would do, device
// and network values read from this machine, and IsolatedStorageSettings kept in isolated storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal PhoneApplicationFrame Frame;

        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public NavigationService NavigationService { get { return Frame.Service; } }
        public ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal override bool IsLive { get { return Frame != null && Frame.Content == this; } }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        internal readonly NavigationService Service = new NavigationService();

        public PhoneApplicationFrame() { Service.Frame = this; }

        /// <summary>Makes the page whose embedded XAML is named by the path and shows it.</summary>
        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.TrimStart('/').Split('?');
            var assembly = Application.Current.GetType().Assembly;
            var xaml = XDocument.Load(assembly.GetManifestResourceStream(parts[0]));
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(xaml.Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value));
            if (parts.Length > 1)
                foreach (var pair in parts[1].Split('&').Select(p => p.Split(new[] { '=' }, 2)))
                    page.NavigationContext.QueryString[pair[0]] = Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "");
            if (Content != null)
                backStack.Push((PhoneApplicationPage)Content);
            Show(page);
            return true;
        }

        internal void GoBack() { Show(backStack.Pop()); }

        /// <summary>The Back key: the page may cancel; from the first page it ends the app.</summary>
        internal void BackKey()
        {
            var e = new CancelEventArgs();
            ((PhoneApplicationPage)Content).OnBackKeyPress(e);
            if (e.Cancel)
                return;
            if (backStack.Count > 0)
                GoBack();
            else
                Application.Current.RaiseExit();
        }

        void Show(PhoneApplicationPage page)
        {
            page.Frame = this;
            Content = page;
            page.RaiseLoaded();
        }
    }

    public class NavigatingEventArgs : CancelEventArgs
    {
        public Uri Uri { get; internal set; }
    }

    public class NotifyEventArgs : EventArgs
    {
        public string Value { get; internal set; }
    }

    /// <summary>No renderer: it keeps the document, runs its window.external.notify calls, and a tapped link navigates.</summary>
    public class WebBrowser : FrameworkElement
    {
        internal string Document;
        public bool IsScriptEnabled { get; set; }
        public Uri Source { get; set; }
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event EventHandler<NotifyEventArgs> ScriptNotify;

        public void Navigate(Uri uri)
        {
            var e = new NavigatingEventArgs { Uri = uri };
            Navigating?.Invoke(this, e);
            if (!e.Cancel)
                Source = uri;
        }

        public void NavigateToString(string html)
        {
            Document = html;
            foreach (Match call in Regex.Matches(html, @"window\.external\.notify\('([^']*)'\)"))
                Dispatcher.BeginInvoke(() => ScriptNotify?.Invoke(this, new NotifyEventArgs { Value = call.Groups[1].Value }));
        }
    }

    public class DatePicker : FrameworkElement
    {
        public DateTime? Value { get; set; } = DateTime.Now.Date;
    }

    public class ContextMenu : Panel { }

    public static class ContextMenuService
    {
        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            element.Menu = value;
            value.Parent = element;
        }
    }

    public class MenuItem : ButtonBase
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
        public void Show() { Console.WriteLine("PhoneCallTask " + PhoneNumber + " " + DisplayName); }
    }

    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() { Console.WriteLine("SmsComposeTask To=" + To + " Body=" + Body); }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { Console.WriteLine("WebBrowserTask " + Uri); }
    }

    public enum MarketplaceContentType { Applications }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }
        public void Show() { Console.WriteLine("MarketplaceDetailTask " + ContentIdentifier); }
    }

    public enum TaskResult { None, OK, Cancel }

    public class PhoneNumberResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public string DisplayName { get; internal set; }
        public string PhoneNumber { get; internal set; }
    }

    /// <summary>Completes with the contact that the host picked last (none: cancelled).</summary>
    public class PhoneNumberChooserTask
    {
        internal static PhoneNumberResult Picked;
        public event EventHandler<PhoneNumberResult> Completed;

        public void Show()
        {
            var result = Picked ?? new PhoneNumberResult { TaskResult = TaskResult.Cancel };
            Picked = null;
            Dispatcher.Current.BeginInvoke(() => Completed?.Invoke(this, result));
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static string DeviceManufacturer { get { return Environment.OSVersion.Platform.ToString(); } }
        public static string DeviceName { get { return Environment.MachineName; } }
        public static string DeviceFirmwareVersion { get { return Environment.OSVersion.VersionString; } }
        public static string DeviceHardwareVersion { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static long DeviceTotalMemory { get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; } }
        public static long ApplicationCurrentMemoryUsage { get { return Environment.WorkingSet; } }
        public static long ApplicationPeakMemoryUsage { get { return Process.GetCurrentProcess().PeakWorkingSet64; } }
    }

    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            return propertyName == "DeviceUniqueId" ? SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName)) : null;
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None = 0, Ethernet = 6 }

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkInterfaceType.Ethernet : NetworkInterfaceType.None; }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>Kept in a file of the app's isolated store, written on every change, each value with its type.</summary>
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings ?? (applicationSettings = new IsolatedStorageSettings()); }
        }

        IsolatedStorageSettings()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return;
                using (var file = store.OpenFile(FileName, FileMode.Open))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(file))
                        values[pair.Key] = JsonSerializer.Deserialize(pair.Value[1], Type.GetType(pair.Value[0]), Options);
            }
        }

        public bool Contains(string key) { return values.ContainsKey(key); }

        public void Add(string key, object value)
        {
            values.Add(key, value);
            Write();
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; Write(); }
        }

        void Write()
        {
            var typed = values.ToDictionary(p => p.Key, p => new[] { p.Value.GetType().AssemblyQualifiedName, JsonSerializer.Serialize(p.Value, p.Value.GetType(), Options) });
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = store.CreateFile(FileName))
                JsonSerializer.Serialize(file, typed);
        }
    }
}
