/*
 * Shared static helpers for the ad SDK. They gather device and network info lazily and keep a
 * persisted settings record that allows one daily activity report per calendar day. They also
 * parse an ad server's response headers into AdSettingsInfo and build request and statistics URLs.
 * IsSendDayActivit reads the record loaded by InitSettingsInfo; before that load, it returns true
 * on every call. FormAdCallUrl reports the network type captured by InitNetworkType, or the enum's
 * default before it runs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.Phone.Info;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;


namespace MelteRa
{
    class CommonUtil
    {
		internal static List<AdType> BaseAdapterAdClickList = new List<AdType>()
		{
			AdType.SmartAd
		};
		private static MelteRa.Classes.SettingsInfo GHSettingsInfo;
		internal static Boolean IsAppFirstUsed;
		internal static Random RandomNum=new Random();

		internal static String CurrentAdUrl;

		private static DeviceInfo _DeviceInfo;
		internal static DeviceInfo mDeviceInfo
		{
			get
			{
				// Built on first read; if InitDeviceInfo throws partway, _DeviceInfo keeps only
				// the fields set before the failure.
				if (_DeviceInfo == null)
				{
					InitDeviceInfo();
				}
				return _DeviceInfo;
			}
		}

		internal static void InitDeviceInfo()
		{
			if (_DeviceInfo == null)
			{
				try
				{
					_DeviceInfo = new DeviceInfo();
					_DeviceInfo.Manufacturer = DeviceStatus.DeviceManufacturer;
					_DeviceInfo.DeviceName = DeviceStatus.DeviceName;
					Byte[] deviceInfo = (Byte[])DeviceExtendedProperties.GetValue("DeviceUniqueId");
					// The unique-id bytes are stored as Base64 text, which the URL builders encode
					// because Base64 can contain '+', '/' and '='.
					_DeviceInfo.DeviceUniqueId = Convert.ToBase64String(deviceInfo);
					_DeviceInfo.DeviceFirmwareVersion = DeviceStatus.DeviceFirmwareVersion;
					_DeviceInfo.DeviceHardwareVersion = DeviceStatus.DeviceHardwareVersion;
					_DeviceInfo.DeviceTotalMemory = DeviceStatus.DeviceTotalMemory;
					_DeviceInfo.ApplicationCurrentMemoryUsage = DeviceStatus.ApplicationCurrentMemoryUsage;
					_DeviceInfo.ApplicationPeakMemoryUsage = DeviceStatus.ApplicationPeakMemoryUsage;
					_DeviceInfo.OSVersion = Environment.OSVersion.ToString();
					_DeviceInfo.AppVersion = Environment.Version.ToString();
				}
				catch (Exception ex)
				{
				}
			}
		}

		/// <summary>
		/// The network type is read once; later InitNetworkType calls keep the first value even if
		/// the connection changes.
		/// </summary>
		private static Boolean isNetTypeInit = false;
		private static NetworkInterfaceType _NetType;
		internal static NetworkInterfaceType NetType
		{
			get
			{
				return _NetType;
			}
		}
		internal static void InitNetworkType()
		{
			if (!isNetTypeInit)
			{
				isNetTypeInit = true;
				_NetType = NetworkInterface.NetworkInterfaceType;
			}
		}


		internal static void InitSettingsInfo()
		{
			try
			{
				Object o = StorageUtil.GetStoragInfo(ConstantStr.GH_SettingsInfo);
				if (o == null)
				{
					// No stored record means first run: a default record is saved at once so later
					// runs load it instead.
					IsAppFirstUsed = true;
					GHSettingsInfo = GetDefaultSettingsInfo();
					UpdateGHSettings();
				}
				else
				{
					GHSettingsInfo = (MelteRa.Classes.SettingsInfo)o;
				}
			}
			catch
			{  }
		}

		static void UpdateGHSettings()
		{
			StorageUtil.AddOrUpdateStoragInfo(GHSettingsInfo, ConstantStr.GH_SettingsInfo);
		}

		internal static Boolean IsSendDayActivit()
		{
			try
			{
				DateTime now = DateTime.Now;

				if (GHSettingsInfo.LastDayActivity != null)
				{
					MelteRa.Classes.DateInfo d = GHSettingsInfo.LastDayActivity;
					// Returns false only when the stored date is today. Otherwise it stores today
					// and returns true, so the first call each day gets true and later calls that
					// day get false; any exception also yields true.
					if (d.Year == now.Year
						&& d.Month == now.Month
						&& d.Day == now.Day)
					{
						return false;
					}

				}
				//更新
				GHSettingsInfo.LastDayActivity = new MelteRa.Classes.DateInfo(now.Year, now.Month, now.Day);
				UpdateGHSettings();
			}
			catch (Exception)
			{ }
			return true;
		}

		/// <summary>
		/// 初始化默认本地变量
		/// </summary>
		static MelteRa.Classes.SettingsInfo GetDefaultSettingsInfo()
		{
			// A fixed past date, so the first IsSendDayActivit call on a new install returns true.
			return new MelteRa.Classes.SettingsInfo()
			{
				LastDayActivity = new MelteRa.Classes.DateInfo(2012, 3, 29)
			};
		}


		/// <summary>
		/// 打开应用在应用市场中的页面
		/// </summary>
		internal static void OpenMarket(String url)
		{
			var task = new MarketplaceDetailTask();
			task.ContentIdentifier = url;
			task.Show();
		}

		/// <summary>
		/// 从Http返回的数据中解析出广告参数
		/// </summary>
		internal static AdSettingsInfo GetAdSettingsInfo(WebHeaderCollection coll)
		{
			AdSettingsInfo settingsInfo = new AdSettingsInfo();
			settingsInfo.AdType = coll["G-AdType"];
			settingsInfo.Appear = coll["G-Appear"];
			settingsInfo.Style = coll["G-Style"];
			// Size is parsed from Style first; the close-button style then comes from the "cbtn"
			// entry, defaulting to "0" when it is absent.
			GetStyleHightAndWidth(settingsInfo);
			//关闭按钮样式
			settingsInfo.ClostBtnStyle = "0";
			if (!string.IsNullOrEmpty(settingsInfo.Style))
			{
				settingsInfo.ClostBtnStyle = CommonUtil.GetStyleProperty(settingsInfo.Style, "cbtn", 2, '}') ?? "0";
			}
			settingsInfo.Refresh = coll["G-Refresh"];
			settingsInfo.ImpUrl = coll["G-ImpUrl"];
			settingsInfo.ClikUrl = coll["G-ClkUrl"];
			settingsInfo.FailUrl = coll["G-FailUrl"];
			settingsInfo.Type = coll["G-NetworkType"];
			settingsInfo.PlatformAdType=GetPlatformType(settingsInfo);
			settingsInfo.Keys = coll["G-NetworkKeys"];
			SetKeysInfo(settingsInfo);
			settingsInfo.AdID = coll["G-AdID"];
			settingsInfo.AdUpdateTime = coll["G-AdUpdateTime"];
			settingsInfo.DayActivityUrl = coll["G-DayActivityUrl"];
			settingsInfo.AppActivityUrl = coll["G-AppActivityUrl"];

			return settingsInfo;
		}

		private static void SetKeysInfo(AdSettingsInfo settingsInfo)
		{
			if (string.IsNullOrEmpty(settingsInfo.Keys))
			{
				return;
			}
			// Items are separated by "|;|": first is the app id, second the unit id, last the
			// debug flag. E.g. "app|;|unit|;|true" gives AppId "app", UnitId "unit", IsDebugMode
			// true. A single item "app" also parses "app" as the flag, which fails and leaves
			// false.
			var items = settingsInfo.Keys.Split(new string[] { "|;|" }, StringSplitOptions.RemoveEmptyEntries);
			if (items.Length > 0)
			{
				settingsInfo.AppId = items[0];
				Boolean.TryParse(items[items.Length-1], out settingsInfo.IsDebugMode);
			}
			if (items.Length > 1)
			{
				settingsInfo.UnitId = items[1];
			}
		}

		/// <summary>
		/// 获取广告尺寸
		/// </summary>
		internal static void GetStyleHightAndWidth(AdSettingsInfo settingsInfo)
		{
			settingsInfo.Width = 480;
			settingsInfo.Height = 80;

			if (settingsInfo == null || String.IsNullOrEmpty(settingsInfo.Style))
			{
				return;
			}
			var styleStr = settingsInfo.Style;
			// An absent end character makes GetStyleProperty return an empty string, which
			// triggers the retry with the other end character; a missing property gives null and
			// the default. E.g. {"width":320,"height":50} gives width "320" up to ',' and height
			// "50" up to '}'.
			var w = CommonUtil.GetStyleProperty(styleStr, "width", 2, ',') ?? "480";
			if (string.IsNullOrEmpty(w))
			{
				w = CommonUtil.GetStyleProperty(styleStr, "width", 2, '}') ?? "480";
			}
			var h = CommonUtil.GetStyleProperty(styleStr, "height", 2, '}') ?? "80";
			if (string.IsNullOrEmpty(h))
			{
				h = CommonUtil.GetStyleProperty(styleStr, "height", 2, ',') ?? "480";
			}
			
			double.TryParse(w, out settingsInfo.Width);
			// A failed parse leaves 0, which falls back to the 480 by 80 default.
			if (settingsInfo.Width == 0.0)
			{
				settingsInfo.Width = 480;
			}

			double.TryParse(h, out settingsInfo.Height);
			if (settingsInfo.Height == 0.0)
			{
				settingsInfo.Height = 80;
			}

		}

		/// <summary>
		/// 获取广告样式中的属性值
		/// </summary>
		internal static String GetStyleProperty(String str, String property, int length, char endChar)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			var index = str.IndexOf(property);
			if (index == -1)
				return null;
			// Skips the property name plus length more characters, e.g. the quote and colon in
			// "width":320, so the value starts right after them.
			index = index + (property.Length) + length;
			var endIndex = index;
			for (int i = index; i < str.Length; i++)
			{
				if (str[i].Equals(endChar))
				{
					endIndex = i;
					break;
				}
			}
			return str.Substring(index, endIndex - index);
		}

		/// <summary>
		/// 设置控件的宽高
		/// </summary>
		internal static void SetContainerStyle(FrameworkElement element, double width, double height)
		{
			// Only positive sizes that differ from the current ones are applied; zero or negative
			// leaves that dimension unchanged.
			if (width > 0.0 && width != element.Width)
			{
				element.Width = width;
			}
			if (height > 0.0 && height != element.Height)
			{
				element.Height = height;
			}
		}

		internal static AdType GetPlatformType( AdSettingsInfo settingsInfo)
		{
			AdType t = AdType.None;
			try
			{
				// AdType "1" means a network ad, whose platform comes from Type: "94" gives
				// SmartAd, "107" AirAd, anything else None. Any other AdType value, null included,
				// gives Html.
				if ("1".Equals(settingsInfo.AdType))
				{
					if (string.IsNullOrEmpty(settingsInfo.Type))
					{

					}
					else
					{
						switch (settingsInfo.Type)
						{
							case "94":
								t = AdType.SmartAd;
								break;
							case "107":
								t = AdType.AirAd;
								break;
						}
					}
				}
				else
				{
					t = AdType.Html;
				}
			}
			catch
			{
				
			}
			return t;
		}

		/// <summary>
		/// 形成广告请求访问地址
		/// </summary>
		internal static string FormAdCallUrl(string unitId,List<string> keyList)
		{
			String keys=string.Empty;
			if (keyList != null)
			{
				// Every key is followed by a comma, so ["a","b"] yields "a,b," and a null list
				// yields an empty keys parameter.
				keyList.ForEach(item => keys += item + ",");
			}

			// The random value from 1 to 999 keeps repeated requests from sharing the same URL.
			string url = ConstantStr.GH_WebSite_Url + "getad.php?unit_id=" + unitId + "&client=3&ghver=" + ConstantStr.GH_SDK_Version + "&appver=" + mDeviceInfo.AppVersion + "&uuid=" + HttpUtility.UrlEncode(mDeviceInfo.DeviceUniqueId) + "&itype=" + CommonUtil.NetType + "&pmodel=" + mDeviceInfo.DeviceName + "&os_version=" + mDeviceInfo.OSVersion + "&keys=" + keys + "&wprandomnum=" + CommonUtil.RandomNum.Next(1,1000);

			return url;
		}

		/// <summary>
		/// 统计应用打开
		/// </summary>
		internal static string FormAdStatAppOpenUrl(String unitId)
		{
			var url = ConstantStr.GH_WebSite_Url + "userinfo.php?type=au_start&client=3&ghver=" + ConstantStr.GH_SDK_Version + "&unit_id="+unitId+"&uuid=" + HttpUtility.UrlEncode(mDeviceInfo.DeviceUniqueId);
			return url;
		}

		/// <summary>
		/// 统计应用结束
		/// </summary>
		internal static string FormAdStatAppEndUrl(String unitId, String sid, int imps, int clicks)
		{
			var timeZone = TimeZoneInfo.Local.DisplayName;
			var timeStr = DateTime.Now.ToString();
			// Time zone name and local time are URL-encoded because both can contain spaces and
			// other reserved characters.
			var url = ConstantStr.GH_WebSite_Url + "userinfo.php?type=au_end&client=3&ghver="+ConstantStr.GH_SDK_Version+"&unit_id=" + unitId + "&uuid=" + HttpUtility.UrlEncode(mDeviceInfo.DeviceUniqueId) + "&sid="+sid+"&imps="+imps+"&clicks="+clicks+"&timezone="+HttpUtility.UrlEncode(timeZone)+"&time="+ HttpUtility.UrlEncode(timeStr);
			return url;
		}
    }
}
