using System;
using System.Windows;

namespace MelteRa.Adapters
{
    internal abstract class BaseAdapter
    {
		internal UIElement AdView;
		internal AdSettingsInfo AdSettings;
		internal String applicationId;
		internal String adUnitId;
		internal Boolean IsDebugMode;
		internal GHAdView mParent;

		internal abstract UIElement GetAdView();

		/// <summary>
		/// Must run before any Ad* method, since they read AdSettings and mParent.
		/// </summary>
		internal void Init(GHAdView parent, AdSettingsInfo settings)
		{
			mParent = parent;
			AdSettings = settings;
			applicationId = settings.AppId;
			adUnitId = settings.UnitId;
			IsDebugMode = settings.IsDebugMode;
		}

		/// <summary>
		/// 刷新前隐藏当前广告
		/// </summary>
		internal virtual void SetManualRefreshAdVisible()
		{
		}

		/// <summary>
		/// 向服务器请求新广告
		/// </summary>
		internal virtual void NewAd()
		{
			mParent.RequestAd();
		}

		/// <summary>
		/// Each outcome sends its tracking URL first, then notifies the parent, which counts
		/// impressions and clicks.
		/// </summary>
		internal void AdSuccess()
		{
			ServerOperationControler.SendTrackInfoToServer(AdSettings.ImpUrl);
			mParent.OnAdSuccess(AdSettings.PlatformAdType);
		}

		internal void AdFailure()
		{
			ServerOperationControler.SendTrackInfoToServer(AdSettings.FailUrl);
			mParent.OnAdFailure(AdSettings.PlatformAdType);
		}

		internal void AdClick()
		{
			ServerOperationControler.SendTrackInfoToServer(AdSettings.ClikUrl);
			mParent.OnAdClick(AdSettings.PlatformAdType);
		}

		/// <summary>
		/// 点击列表中的广告类型，点击广告视图即为一次点击
		/// </summary>
		internal void AdviewClickListener(UIElement view)
		{
			// Each call adds another handler, so calling twice counts every tap twice.
			if (CommonUtil.BaseAdapterAdClickList.Contains(AdSettings.PlatformAdType))
			{
				view.MouseLeftButtonDown += (sender, e) => AdClick();
			}
		}
	}
}
