using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using MelteRa.Adapters;

namespace MelteRa
{
	/// <summary>
	/// 广告容器：加载时向服务器请求广告，交给对应平台的适配器显示
	/// </summary>
    public class GHAdView : Grid
    {
		/// <summary>
		/// Shared by every GHAdView in the process; the end-of-app report sends these totals once.
		/// </summary>
		private static Boolean isAppOpenSent;
		private static readonly String RunId = Guid.NewGuid().ToString("N");
		private static int Imps;
		private static int Clicks;

		private Boolean mIsRequested;
		private BaseAdapter mAdapter;
		private DispatcherTimer mRefreshTimer;

		public String UnitId { get; set; }

		public event EventHandler<DescriptionEventArgs> AdSuccess;
		public event EventHandler<DescriptionEventArgs> AdFailure;
		public event EventHandler<DescriptionEventArgs> AdClick;

		public GHAdView()
		{
			this.Loaded += new RoutedEventHandler(GHAdView_Loaded);
		}

		void GHAdView_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire again when the view re-enters the tree; this keeps one initial
			// request per instance.
			if (!mIsRequested)
			{
				mIsRequested = true;
				RequestAd();
			}
		}

		/// <summary>
		/// 请求广告，首次请求时统计应用打开，并在应用退出时统计应用结束
		/// </summary>
		internal void RequestAd()
		{
			CommonUtil.InitDeviceInfo();
			CommonUtil.InitNetworkType();
			CommonUtil.InitSettingsInfo();
			// The app-open ping and the Exit handler are registered once per process, by the first
			// view to request.
			if (!isAppOpenSent)
			{
				isAppOpenSent = true;
				ServerOperationControler.SendTrackInfoToServer(CommonUtil.FormAdStatAppOpenUrl(UnitId));
				Application.Current.Exit += (sender, e) => ServerOperationControler.SendTrackInfoToServer(CommonUtil.FormAdStatAppEndUrl(UnitId, RunId, Imps, Clicks));
			}
			// Static and overwritten by each request; HtmlAdAdapter navigates to whichever URL was
			// set last.
			CommonUtil.CurrentAdUrl = CommonUtil.FormAdCallUrl(UnitId, null);
			var req = (HttpWebRequest)WebRequest.Create(CommonUtil.CurrentAdUrl);
			req.BeginGetResponse(asyncResult =>
			{
				AdSettingsInfo settings = null;
				String body = null;
				try
				{
					using (var response = req.EndGetResponse(asyncResult))
					using (var reader = new StreamReader(response.GetResponseStream()))
					{
						settings = CommonUtil.GetAdSettingsInfo(response.Headers);
						body = reader.ReadToEnd();
					}
				}
				catch (Exception)
				{ }
				// The response callback runs off the UI thread, so display is marshalled to the
				// Dispatcher; any failure arrives as null settings.
				Dispatcher.BeginInvoke(() => DisplayAd(settings, body));
			}, null);
		}

		void DisplayAd(AdSettingsInfo settings, String body)
		{
			if (settings == null)
			{
				OnAdFailure(AdType.None);
				return;
			}
			if (CommonUtil.IsSendDayActivit())
			{
				ServerOperationControler.SendTrackInfoToServer(settings.DayActivityUrl);
			}
			if (CommonUtil.IsAppFirstUsed)
			{
				CommonUtil.IsAppFirstUsed = false;
				ServerOperationControler.SendTrackInfoToServer(settings.AppActivityUrl);
			}
			BaseAdapter adapter = null;
			switch (settings.PlatformAdType)
			{
				case AdType.Html:
					adapter = new HtmlAdAdapter();
					break;
				case AdType.AirAd:
					adapter = new AirAdAdapter();
					break;
				case AdType.SmartAd:
					adapter = new MicroSoftAdapter();
					break;
			}
			if (adapter == null)
			{
				// No adapter exists to report this type, so the failure URL is sent here.
				ServerOperationControler.SendTrackInfoToServer(settings.FailUrl);
				OnAdFailure(AdType.None);
				return;
			}
			adapter.Init(this, settings);
			mAdapter = adapter;
			// Removes the previous ad and any in-app browser popup.
			Children.Clear();
			CommonUtil.SetContainerStyle(this, settings.Width, settings.Height);
			if (adapter is HtmlAdAdapter)
			{
				((HtmlAdAdapter)adapter).DisplayAd(this, body);
			}
			else
			{
				var view = adapter.GetAdView();
				if (view != null)
				{
					Children.Add(view);
				}
			}
			StartRefresh(settings.Refresh);
		}

		/// <summary>
		/// 每隔 G-Refresh 秒刷新广告
		/// </summary>
		void StartRefresh(String refresh)
		{
			int seconds;
			// One timer per view: later Refresh values are ignored, and a missing, unparseable or
			// non-positive value means no refresh. "30" ticks every 30 seconds.
			if (mRefreshTimer == null && int.TryParse(refresh, out seconds) && seconds > 0)
			{
				mRefreshTimer = new DispatcherTimer();
				mRefreshTimer.Interval = TimeSpan.FromSeconds(seconds);
				mRefreshTimer.Tick += (sender, e) =>
				{
					// The default NewAd calls RequestAd, which replaces mAdapter; each tick uses
					// whichever adapter is current.
					mAdapter.SetManualRefreshAdVisible();
					mAdapter.NewAd();
				};
				mRefreshTimer.Start();
			}
		}

		internal void OnAdSuccess(AdType type)
		{
			Imps++;
			if (AdSuccess != null)
				AdSuccess(this, new DescriptionEventArgs(type, "广告展示成功"));
		}

		internal void OnAdClick(AdType type)
		{
			Clicks++;
			if (AdClick != null)
				AdClick(this, new DescriptionEventArgs(type, "广告被点击"));
		}

		internal void OnAdFailure(AdType type)
		{
			if (AdFailure != null)
				AdFailure(this, new DescriptionEventArgs(type, "广告加载失败"));
		}

		/// <summary>
		/// 在应用内浏览器中打开链接，弹出层偏移 -x、-y 以覆盖整个页面
		/// </summary>
		internal void OpenInAppExplorer(Uri uri, double x, double y)
		{
			var browser = new WebBrowser();
			browser.Navigate(uri);
			var popup = new Popup();
			popup.Child = browser;
			// Negated so the popup, placed at this view's origin, starts at the root visual's
			// origin.
			popup.HorizontalOffset = -x;
			popup.VerticalOffset = -y;
			Children.Add(popup);
			popup.IsOpen = true;
		}
    }
}
