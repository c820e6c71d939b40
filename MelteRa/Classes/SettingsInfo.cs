namespace MelteRa.Classes
{
    /// <summary>
    /// Holds the date of the last daily activity report. The field is null until set.
    /// </summary>
    public class SettingsInfo
    {
		/// <summary>
		/// 上一次应用统计时间
		/// </summary>
		public DateInfo LastDayActivity;

    }
}
