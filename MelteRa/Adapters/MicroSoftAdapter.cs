/*
 * Hosts a Microsoft Advertising AdControl set up with the adapter's application and unit ids. Its
 * refresh event maps to AdSuccess and its error event to AdFailure, and click tracking is attached
 * through AdviewClickListener.
 */
using System;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Advertising;


namespace MelteRa.Adapters
{
    internal class MicroSoftAdapter : BaseAdapter
    {
		internal override System.Windows.UIElement GetAdView()
		{

			AdControl view = new AdControl();
			AdView = view;
			view.ApplicationId = applicationId;
			view.AdUnitId = adUnitId;
			view.AdRefreshed += new EventHandler(adView_AdRefreshed);
			view.ErrorOccurred += new EventHandler<AdErrorEventArgs>(adView_ErrorOccurred);
			AdviewClickListener(view);
			return view;
		}

		void adView_ErrorOccurred(object sender, AdErrorEventArgs e)
		{
			AdFailure();
		}

		void adView_AdRefreshed(object sender, EventArgs e)
		{
			AdSuccess();
		}
	}
}
