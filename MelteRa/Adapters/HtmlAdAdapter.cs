/*
 * Shows a self-hosted HTML ad in a WebBrowser and turns later navigations inside it into click
 * handling. The first navigation loads the ad page. A script notification from the page marks the
 * ad as shown. After that, every navigation is counted as a click, cancelled, and sent to the
 * marketplace, an in-app browser or the system browser.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MelteRa.Adapters
{
    internal class HtmlAdAdapter : BaseAdapter
    {
		/// <summary>
		/// True while the ad page itself is loading, so its navigations pass through untouched;
		/// ScriptNotify clears it.
		/// </summary>
		private bool mIsGetAdFromServer;
		private WebBrowser mWebBrowser;
		/// <summary>
		/// Last tap, kept so an in-app browser can be placed relative to mParent.
		/// </summary>
		private MouseButtonEventArgs mClickE;
		private bool isInAppBrowser;

		internal override System.Windows.UIElement GetAdView()
		{
			mIsGetAdFromServer = true;
			WebBrowser webBrowser = new WebBrowser();
			this.AdView = webBrowser;
			this.mWebBrowser = webBrowser;
			// Stays hidden until the page raises ScriptNotify.
			webBrowser.Visibility = Visibility.Collapsed;
			webBrowser.IsScriptEnabled = true;
			webBrowser.Navigating += new EventHandler<NavigatingEventArgs>(webBrowser_Navigating);
			webBrowser.NavigationFailed += new NavigationFailedEventHandler(webBrowser_NavigationFailed);
			webBrowser.ScriptNotify += new EventHandler<NotifyEventArgs>(webBrowser_ScriptNotify);
			webBrowser.MouseLeftButtonDown += new MouseButtonEventHandler(adView_MouseLeftButtonDown);
			webBrowser.Navigate(new Uri(CommonUtil.CurrentAdUrl, UriKind.Absolute));
			
			CommonUtil.SetContainerStyle(webBrowser, AdSettings.Width, AdSettings.Height);
			return webBrowser;
		}

		private void adView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			mClickE = e;
		}


		internal void DisplayAd(Grid container, String adResponse)
		{
			// Builds a fresh browser, which starts navigating to CurrentAdUrl; NavigateToString
			// then loads adResponse. An empty adResponse adds nothing to the container.
			GetAdView();
			if (adResponse.Length > 0)
			{
				try
				{
					mWebBrowser.NavigateToString(adResponse);
					container.Children.Add(mWebBrowser);
				}
				catch (InvalidOperationException ex)
				{
					AdFailure();
				}
			}
		}

		void webBrowser_ScriptNotify(object sender, Microsoft.Phone.Controls.NotifyEventArgs e)
		{
			WebBrowser webBrowser = sender as WebBrowser;
			webBrowser.Visibility = Visibility.Visible;
			mIsGetAdFromServer = false;
			AdSuccess();
		}

		void webBrowser_NavigationFailed(object sender, NavigationFailedEventArgs e)
		{
			AdFailure();
		}

		void webBrowser_Navigating(object sender, Microsoft.Phone.Controls.NavigatingEventArgs e)
		{
			if (!mIsGetAdFromServer)
			{
				try
				{
					AdClick();
					string url = string.Empty;
					try
					{
						url = e.Uri.AbsoluteUri;
					}
					catch (Exception ex)
					{
					}
					// Marketplace links are tested first; an empty url from a failed Uri read
					// matches none of them.
					if (IsGotoMarketPlace(url))
					{
						var id = GetMarketId(url);
						OpenMarketDetail(id);
					}
					else if (isInAppBrowser)
					{
						Point p1 = mClickE.GetPosition(mParent);
						Point p2 = mClickE.GetPosition(Application.Current.RootVisual);
						// Offset of mParent within the root visual. For example, a tap at
						// (100,700) on the root and (100,20) in the parent gives (0,680).
						var x = p2.X - p1.X;
						var y = p2.Y - p1.Y;
						mParent.OpenInAppExplorer(e.Uri, x, y);
					}
					else
					{
						WebBrowserTask webBrowser = new WebBrowserTask();
						webBrowser.Uri = e.Uri;
						webBrowser.Show();
					}
				}
				catch { }
				// Cancelled even when handling threw, so the ad browser stays on the ad page.
				e.Cancel = true;
			}


		}

		bool IsGotoMarketPlace(String url)
		{
			return url.StartsWith("http://www.windowsphone.com")
				|| url.Contains("www.windowsphone.com")
				|| url.Contains("windowsphone.com");
		}
		String GetMarketId(String url)
		{
			var id = String.Empty;
			var haedStr = "apps/";
			int startId = url.IndexOf(haedStr);
			try
			{
				// Takes the 36 characters after "apps/", the length of a hyphenated GUID. If fewer
				// remain, the catch leaves the id empty.
				id = url.Substring(startId + haedStr.Length, 36);
			}
			catch
			{
			}
			return id;
		}

		void OpenMarketDetail(String id)
		{
			// Nothing opens when no id was found.
			if (string.IsNullOrEmpty(id))
				return;
			try
			{
				MarketplaceDetailTask m = new MarketplaceDetailTask();
				m.ContentType = MarketplaceContentType.Applications;
				m.ContentIdentifier = id;
				m.Show();
			}
			catch (Exception ex)
			{
				
			}
		}
	}
}
