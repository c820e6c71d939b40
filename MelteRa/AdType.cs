/*
 * Lists the ad sources, each tagged with a Description attribute giving its display name.
 */
using System.ComponentModel;

namespace MelteRa
{
	[Description("广告类型")]
	public enum AdType
	{
		[Description("无广告")]
		None = 0,
		[Description("自主广告")]
		Html = 1,
		[Description("亿动广告")]
		SmartAd = 2,
		[Description("AirAd广告")]
		AirAd = 4,
	}
}
