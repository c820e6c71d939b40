/*
 * Wraps the AirAD view behind the BaseAdapter interface, sharing one static view and one static
 * set of SDK event subscriptions across all instances. GetAdView records the calling adapter as
 * current, creates the view on first use, and then sets its app code. The SDK's static events
 * report load, click and error back through whichever adapter called GetAdView last.
 */
using System;
using Mt.airAD.WindowsPhone.Views;
using System.Windows;
using Mt.airAD.WindowsPhone;
using Mt.airAD.WindowsPhone.Models;


namespace MelteRa.Adapters
{
    internal class AirAdAdapter : BaseAdapter
    {
		/// <summary>
		/// Keeps the static SDK events from being subscribed more than once, which would repeat
		/// every callback.
		/// </summary>
		private static Boolean hasInitHandler=false;
		private static AirADView mAirADView;
		private static AirAdAdapter mCurrentAdapter;

		internal override System.Windows.UIElement GetAdView()
		{
			try
			{
				// Set first so the static handlers forward results to this instance, even when an
				// earlier adapter created the shared view.
				mCurrentAdapter = this;
				if (mAirADView == null)
				{
					mAirADView = GetAirAdView();
				}
				if (this.IsDebugMode)
				{
					// In debug mode a fixed app code replaces applicationId.
					mAirADView.AppCode = "123456789";
				}
				else
				{
					mAirADView.AppCode = this.applicationId;
				}
				return mAirADView;
			}
			catch
			{
				return null;
			}
		}

		internal override void SetManualRefreshAdVisible()
		{

			try
			{
				// Hides the view until the next AirADLoadCompleted makes it visible again.
				mAirADView.Visibility = Visibility.Collapsed;
			}
			catch{}

		}

		internal override void NewAd()
		{
			if (mAirADView != null)
			{
				try
				{
					mAirADView.NewAD();
				}
				catch
				{
				}
			}
		}

		private AirADView GetAirAdView()
		{
			
			try
			{
				AirADView view = new AirADView();
				AdView = view;
				view.BackgroundMode = default(AirADViewBGState);
				try
				{

					//设置地理位置
					if ("XDeviceEmulator".Equals(CommonUtil.mDeviceInfo.DeviceName))
					{
						// If device info is unavailable, the inner catch leaves EnabledGPS at the
						// view's default and setup continues.
						view.EnabledGPS = false;
					}
					else
					{
						view.EnabledGPS = true;
					}
				}
				catch
				{ }
				view.EnabledDebug = this.IsDebugMode;
				//自动刷新
				view.AirADRefreshMode = RefreshMode.Auto;

				AddHandler();
				return view;
			}
			catch
			{ return null; }
		}

		private void AddHandler()
		{
			if (!hasInitHandler)
			{
				AirADEventHandlers.AirADContentLoaded += new EventHandler(AirADEventHandlers_AirADContentLoaded);
				AirADEventHandlers.AirADClicked += new EventHandler(AirADEventHandlers_AirADClicked);
				AirADEventHandlers.AirADReceived += new EventHandler(AirADEventHandlers_AirADReceived);
				AirADEventHandlers.AirADReceivedError += new EventHandler<ReceivedErrorEventArgs>(AirADEventHandlers_AirADReceivedError);
				AirADEventHandlers.AirADLoadCompleted += new EventHandler(AirADEventHandlers_AirADLoadCompleted);
				hasInitHandler = true;
			}
		}

		void AirADEventHandlers_AirADContentLoaded(object sender, System.EventArgs e)
		{
		}

		void AirADEventHandlers_AirADLoadCompleted(object sender, System.EventArgs e)
		{
			try
			{
				mAirADView.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
			}
			// Reports to the most recent adapter, not necessarily the one whose GetAdView created
			// this view.
			mCurrentAdapter.AdSuccess();
		}

		void AirADEventHandlers_AirADClicked(object sender, System.EventArgs e)
		{
			mCurrentAdapter.AdClick();
		}

		void AirADEventHandlers_AirADReceived(object sender, System.EventArgs e)
		{
			
		}

		void AirADEventHandlers_AirADReceivedError(object sender, ReceivedErrorEventArgs e)
		{

			mCurrentAdapter.AdFailure();
		}
	}
}
