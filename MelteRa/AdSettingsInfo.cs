using System;

namespace MelteRa
{
    /// <summary>
    /// Plain data holder with public fields. Every string stays null until assigned, and nothing
    /// here checks one field against another.
    /// </summary>
    class AdSettingsInfo
    {

		public String AdType;
		public String Appear;
		public String Refresh;
		public String Style;
		/// <summary>
		/// 广告容器高度
		/// </summary>
		public double Height;
		/// <summary>
		/// 广告容器宽度
		/// </summary>
		public double Width;
		public String ClostBtnStyle;
		/// <summary>
		/// 显示统计连接
		/// </summary>
		public String ImpUrl;
		/// <summary>
		/// 点击统计连接
		/// </summary>
		public String ClikUrl;
		/// <summary>
		/// 失败统计连接
		/// </summary>
		public String FailUrl;
		public String Type;
		/// <summary>
		/// Enum form of the ad source. It is kept apart from the AdType and Type strings, and
		/// nothing here keeps them in step.
		/// </summary>
		public AdType PlatformAdType;
		public String Keys;
		public String AppId;
		public String UnitId;
		/// <summary>
		/// 是否为调试模式
		/// </summary>
		public Boolean IsDebugMode;

		/// <summary>
		/// 广告ID.
		/// </summary>
		public String AdID;


		/// <summary>
		/// 广告更新时间.
		/// </summary>
		public String AdUpdateTime;

		/// <summary>
		/// 每日活动统计URL.
		/// </summary>
		public String DayActivityUrl;

		/// <summary>
		/// 应用程序活动统计URL.
		/// </summary>
		public String AppActivityUrl;

    }
}
