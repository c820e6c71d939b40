/*
 * Holds a calendar date as plain year, month and day numbers.
 */
namespace MelteRa.Classes
{
    public class DateInfo
    {
		public DateInfo(int year,int month,int day)
		{
			Year=year;
			Month=month;
			Day=day;
		}
		
		public int Year;
		public int Month;
		public int Day;
    }
}
