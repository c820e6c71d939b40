/*
 * Holds the SDK's fixed server base URLs, request version string, and the storage key for
 * persisted settings.
 */
namespace MelteRa
{
    class ConstantStr
    {
		public ConstantStr()
		{
		}
		internal static readonly string GH_WebSite_Url = "http://ads.adserver.example/";
		internal static readonly string GH_Dev_WebSite_Url = "http://devads.adserver.example/";

		internal static readonly string GH_SDK_Version = "1.1";
		internal static readonly string GH_SettingsInfo = "GH_SettingsInfo";
		


    }
}
