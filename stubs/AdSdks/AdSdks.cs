// Stand-ins for the Microsoft Advertising control (Microsoft.Advertising.*) and the AirAD SDK
// (Mt.airAD.WindowsPhone.*): no ad network is reached; an ad "arrives" when the view is loaded and
// its ids are set, and a tap on the AirAD view is a click.
using System;
using System.Windows;

namespace Microsoft.Advertising
{
    public class AdErrorEventArgs : EventArgs { }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl : FrameworkElement
    {
        public string ApplicationId { get; set; }
        public string AdUnitId { get; set; }
        public event EventHandler AdRefreshed;
        public event EventHandler<AdErrorEventArgs> ErrorOccurred;

        public AdControl()
        {
            Loaded += delegate
            {
                if (!string.IsNullOrEmpty(ApplicationId) && !string.IsNullOrEmpty(AdUnitId))
                    AdRefreshed?.Invoke(this, EventArgs.Empty);
                else
                    ErrorOccurred?.Invoke(this, new AdErrorEventArgs());
            };
        }
    }
}

namespace Mt.airAD.WindowsPhone
{
    public enum AirADViewBGState { Transparent }

    public enum RefreshMode { Auto }

    public static class AirADEventHandlers
    {
        public static event EventHandler AirADContentLoaded;
        public static event EventHandler AirADClicked;
        public static event EventHandler AirADReceived;
        public static event EventHandler<Models.ReceivedErrorEventArgs> AirADReceivedError;
        public static event EventHandler AirADLoadCompleted;

        internal static void Load(object view, bool hasAppCode)
        {
            if (!hasAppCode)
            {
                AirADReceivedError?.Invoke(view, new Models.ReceivedErrorEventArgs());
                return;
            }
            AirADReceived?.Invoke(view, EventArgs.Empty);
            AirADContentLoaded?.Invoke(view, EventArgs.Empty);
            AirADLoadCompleted?.Invoke(view, EventArgs.Empty);
        }

        internal static void Click(object view) { AirADClicked?.Invoke(view, EventArgs.Empty); }
    }
}

namespace Mt.airAD.WindowsPhone.Models
{
    public class ReceivedErrorEventArgs : EventArgs { }
}

namespace Mt.airAD.WindowsPhone.Views
{
    public class AirADView : FrameworkElement
    {
        public string AppCode { get; set; }
        public AirADViewBGState BackgroundMode { get; set; }
        public bool EnabledGPS { get; set; }
        public bool EnabledDebug { get; set; }
        public RefreshMode AirADRefreshMode { get; set; }

        public AirADView()
        {
            Loaded += delegate { NewAD(); };
            MouseLeftButtonDown += delegate { AirADEventHandlers.Click(this); };
        }

        public void NewAD() { AirADEventHandlers.Load(this, !string.IsNullOrEmpty(AppCode)); }
    }
}
