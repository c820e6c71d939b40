/*
 * Converts dates from a lunar calendar (months of 29 or 30 days, with an occasional extra month)
 * to Gregorian dates, and works out upcoming birthday dates and day counts. turn counts days
 * through one table row per year, then walks the Gregorian month lengths to find the month and
 * day. GetNextSolarDate and GetNextLunarDate place a birthday in the current or a later year, and
 * GetDays counts days to a date. All three keep a date current until it is more than a stored
 * number of days past, a number read through GetInfoDays from application settings. GetWeek gives
 * the Chinese weekday name.
 */
using System;

namespace WP生日伴侣
{
    public class Birthday
    {
        /// <summary>
        /// A bare year/month/day triple that turn uses for both its lunar input and its Gregorian
        /// output; nothing validates the values stored in it.
        /// </summary>
        public struct Date
        {
            public int Year;
            public int Month;
            public int Day;
        }
        /// <summary>
        /// Indexed by a 0/1 flag from a DATAS row: flag 0 gives a 29-day month, flag 1 a 30-day
        /// month.
        /// </summary>
        private static int[] MONTH_DAYS = new int[] { 29, 30};
        /// <summary>
        /// Gregorian month lengths, with row 0 for common years and row 1 for leap years; turn
        /// picks the row through isLeapYear.
        /// </summary>
        private static int[][] DAYS_MONTH = new int[][]{
                new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 },
                new int[] { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 }};
        /// <summary>
        /// One row per year, indexed by year minus 1936. turn adds column 0 to its day count, reads
        /// column 1 as the month after which an extra month is inserted (0 for none), and reads
        /// columns 4 onward as per-month flags for MONTH_DAYS.
        /// </summary>
        private static int[][] DATAS = new int[][]{
                new int[] {  23,3,2,17,1,0,0,1,0,0,1,1,   0,1,1,1,0 },
                new int[] {  41,0,4,23,1,0,0,1,0,0,1,0,    1,1,1,0,1 },
                new int[] {  30,7,5,28,1,1,0,0,1,0,0,1,    0,1,1,0,1 },
                new int[] {  49,0,6,33,1,1,0,0,1,0,0,1,    0,1,0,1,1 },
                new int[] {  38,0,0,38,1,1,0,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  26,6,2,44,1,1,0,1,1,0,1,0,    0,1,0,1,0 },
                new int[] {  45,0,3,49,1,0,1,1,0,1,0,1,    0,1,0,1,0 },
                new int[] {  35,0,4,54,0,1,0,1,0,1,1,0,    1,0,1,0,1 },
                new int[] {  24,4,5,59,1,0,1,0,1,0,1,0,    1,1,0,1,1 },
                new int[] {  43,0,0,5,0,0,1,0,0,1,0,1,    1,1,0,1,1 },
                new int[] {  32,0,1,10,1,0,0,1,0,0,1,0,    1,1,0,1,1 },
                new int[] {  21,2,2,15,1,1,0,0,1,0,0,1,    0,1,0,1,1 },
                new int[] {  40,0,3,20,1,0,1,0,1,0,0,1,    0,1,0,1,1 },
                new int[] {  28,7,5,26,1,0,1,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  47,0,6,31,0,1,1,0,1,1,0,0,    1,0,1,0,1 },
                new int[] {  36,0,0,36,1,0,1,1,0,1,0,1,    0,1,0,1,0 },
                new int[] {  26,5,1,41,0,1,0,1,0,1,0,1,    1,0,1,0,1 },
                new int[] {  44,0,3,47,0,1,0,0,1,1,0,1,    1,0,1,0,1 },
                new int[] {  33,0,4,52,1,0,1,0,0,1,0,1,    1,0,1,1,0 },
                new int[] {  23,3,5,57,0,1,0,1,0,0,1,0,    1,0,1,1,1 },
                new int[] {  42,0,6,2,0,1,0,1,0,0,1,0,    1,0,1,1,1 },
                new int[] {  30,8,1,8,1,0,1,0,1,0,0,1,    0,1,0,1,0 },
                new int[] {  48,0,2,13,1,1,1,0,1,0,0,1,    0,1,0,1,0 },
                new int[] {  38,0,3,18,0,1,1,0,1,0,1,0,    1,0,1,0,1 },
                new int[] {  27,6,4,23,1,0,1,0,1,1,0,1,    0,1,0,1,0 },
                new int[] {  45,0,6,29,1,0,1,0,1,0,1,1,    0,1,0,1,0 },
                new int[] {  35,0,0,34,0,1,0,0,1,0,1,1,    0,1,1,0,1 },
                new int[] {  24,4,1,39,1,0,1,0,0,1,0,1,    0,1,1,1,0 },
                new int[] {  43,0,2,44,1,0,1,0,0,1,0,1,    0,1,1,1,0 },
                new int[] {  32,0,4,50,0,1,0,1,0,0,1,0,    0,1,1,0,1 },
                new int[] {  20,3,5,55,1,1,1,0,1,0,0,1,    0,0,1,1,0 },
                new int[] {  39,0,6,0,1,1,0,1,1,0,0,1,     0,1,0,1,0 },
                new int[] {  29,7,0,5,0,1,0,1,1,0,1,0,     1,0,1,0,1 },
                new int[] {  47,0,2,11,0,1,0,1,0,1,1,0,    1,0,1,0,1 },
                new int[] {  36,0,3,16,1,0,0,1,0,1,1,0,    1,1,0,1,0 },
                new int[] {  26,5,4,21,0,1,0,0,1,0,1,0,    1,1,1,0,1 },
                new int[] {  45,0,5,26,0,1,0,0,1,0,1,0,    1,1,0,1,1 },
                new int[] {  33,0,0,32,1,0,1,0,0,1,0,0,    1,1,0,1,1 },
                new int[] {  22,4,1,37,1,1,0,1,0,0,1,0,    0,1,1,0,1 },
                new int[] {  41,0,2,42,1,1,0,1,0,0,1,0,    0,1,0,1,1 },
                new int[] {  30,8,3,47,1,1,0,1,0,1,0,1,    0,0,1,0,1 },
                new int[] {  48,0,5,53,1,0,1,1,0,1,0,1,    0,1,0,0,1 },
                new int[] {  37,0,6,58,1,0,1,1,0,1,1,0,    1,0,1,0,1 },
                new int[] {  27,6,0,3,1,0,0,1,0,1,1,0,    1,1,0,1,0 },
                new int[] {  46,0,1,8,1,0,0,1,0,1,0,1,    1,0,1,1,0 },
                new int[] {  35,0,3,14,0,1,0,0,1,0,0,1,    1,0,1,1,1 },
                new int[] {  24,4,4,19,1,0,1,0,0,1,0,0,    1,0,1,1,1 },
                new int[] {  43,0,5,24,1,0,1,0,0,1,0,0,    1,0,1,1,1 },
                new int[] {  32,10,6,29,1,0,1,1,0,0,1,0,   0,1,0,1,1 },
                new int[] {  50,0,1,35,0,1,1,0,1,0,1,0,    0,1,0,1,0 },
                new int[] {  39,0,2,40,0,1,1,0,1,1,0,1,    0,1,0,0,1 },
                new int[] {  28,6,3,45,1,0,1,0,1,1,0,1,    1,0,1,0,0 },
                new int[] {  47,0,4,50,1,0,1,0,1,0,1,1,    0,1,1,0,1 },
                new int[] {  36,0,6,56,1,0,0,1,0,0,1,1,    0,1,1,1,0 },
                new int[] {  26,5,0,1,0,1,0,0,1,0,0,1,    0,1,1,1,1 },
                new int[] {  45,0,1,6,0,1,0,0,1,0,0,1,    0,1,1,1,0 },
                new int[] {  34,0,2,11,0,1,1,0,0,1,0,0,   1,0,1,1,0 },
                new int[] {  22,3,4,17,0,1,1,0,1,0,1,0,    0,1,0,1,0 },
                new int[] {  40,0,5,22,1,1,1,0,1,0,1,0,    0,1,0,1,0 },
                new int[] {  30,8,6,27,0,1,1,0,1,0,1,1,    0,0,1,0,1 },
                new int[] {  49,0,0,32,0,1,0,1,1,0,1,0,    1,1,0,0,1 },
                new int[] {  37,0,2,38,1,0,1,0,1,0,1,1,    0,1,1,0,1 },
                new int[] {  27,5,3,43,1,0,0,1,0,0,1,1,    0,1,1,0,1 },
                new int[] {  46,0,4,48,1,0,0,1,0,0,1,0,    1,1,1,0,1 },
                new int[] {  35,0,5,53,1,1,0,0,1,0,0,1,    0,1,1,0,1 },
                new int[] {  23,4,0,59,1,1,0,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  42,0,1,4,1,1,0,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  31,0,2,9,1,1,0,1,1,0,1,0,    0,1,0,1,0 },
                new int[] {  21,2,3,14,0,1,0,1,1,0,1,0,   1,0,1,0,1 },
                new int[] {  39,0,5,20,0,1,0,1,0,1,1,0,   1,0,1,0,1 },
                new int[] {  28,7,6,25,1,0,1,0,1,0,1,0,   1,1,0,1,1 },
                new int[] {  48,0,0,30,0,0,1,0,0,1,0,1,   1,1,0,1,1 },
                new int[] {  37,0,1,35,1,0,0,1,0,0,1,0,   1,1,0,1,1 },
                new int[] {  25,5,3,41,1,1,0,0,1,0,0,1,    0,1,0,1,1 },
                new int[] {  44,0,4,46,1,0,1,0,1,0,0,1,    0,1,0,1,1 },
                new int[] {  33,0,5,51,1,0,1,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  22,4,6,56,1,0,1,1,0,1,0,1,    0,1,0,1,0 },
                new int[] {  40,0,1,2,1,0,1,1,0,1,0,1,     0,1,0,1,0 },
                new int[] {  30,9,2,7,0,1,0,1,0,1,0,1,1,   0,1,0,1 },
                new int[] {  49,0,3,12,0,1,0,0,1,0,1,1,    1,0,1,0,1 },
                new int[] {  38,0,4,17,1,0,1,0,0,1,0,1,    1,0,1,1,0 },
                new int[] {  27,6,6,23,0,1,0,1,0,0,1,0,    1,0,1,1,1 },
                new int[] {  46,0,0,28,0,1,0,1,0,0,1,0,    1,0,1,1,0 },
                new int[] {  35,0,1,33,0,1,1,0,1,0,0,1,    0,0,1,1,0 },
                new int[] {  24,4,2,38,0,1,1,1,0,1,0,0,    1,0,1,0,1 },
                new int[] {  42,0,4,44,0,1,1,0,1,0,1,0,    1,0,1,0,1 },
                new int[] {  31,0,5,49,1,0,1,0,1,1,0,1,    0,1,0,1,0 },
                new int[] {  21,2,6,54,0,1,0,1,0,1,0,1,    1,0,1,0,1 },
                new int[] {  40,0,0,59,0,1,0,0,1,0,1,1,    0,1,1,0,1 },
                new int[] {  28,6,2,5,1,0,1,0,0,1,0,1,     0,1,1,1,0 },
                new int[] {  47,0,3,10,1,0,1,0,0,1,0,0,    1,1,1,0,1 },
                new int[] {  36,0,4,15,1,1,0,1,0,0,1,0,    0,1,1,0,1 },
                new int[] {  25,5,5,20,1,1,1,0,1,0,0,1,    0,0,1,1,0 },
                new int[] {  43,0,0,26,1,1,0,1,0,1,0,1,    0,0,1,0,1 },
                new int[] {  32,0,1,31,1,1,0,1,1,0,1,0,    1,0,1,0,0 },
                new int[] {  22,3,2,36,0,1,1,0,1,0,1,1,    0,1,0,1,0 }};
        /// <summary>
        /// Accepts 1936 through 2028 inclusive, since both comparisons are strict.
        /// </summary>
        private static bool check(Date dt)
        {
            if (dt.Year > 2028 || dt.Year < 1936)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gregorian leap-year rule. For example, 2000 is a leap year because it divides by 400,
        /// 1900 is not because it divides by 100 only, and 2024 is because it divides by 4.
        /// </summary>
        private static bool isLeapYear(int year)
        {
            if (year % 400 == 0)
                return true;
            else if (year % 100 == 0)
                return false;
            else if (year % 4 == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Converts a lunar date to its Gregorian date. dt.Year must be 1936 or later and have a
        /// DATAS row, or DATAS[offset] throws IndexOutOfRangeException; month and day are not
        /// checked.
        /// </summary>
        public static Date turn(Date dt)
        {
            int i = 0;

            int year = dt.Year;
            int month = dt.Month;
            int day = dt.Day;

            int offset = year - 1936;
            int leapMonth = month;

            // An extra month before the requested one adds one more month to count. For example,
            // column 1 = 4 with month 6 gives leapMonth 7, so six lengths are summed. A month
            // equal to column 1 is not shifted and so counts as the first of the two months with
            // that number.
            if (DATAS[offset][1] != 0 && month > DATAS[offset][1])
            {
                leapMonth++;
            }

            int days = 0;
            // Sums the lengths of every month before the requested one, reading the flag at column
            // 4+i; for month 1 the loop does not run.
            for (i = 0; i < leapMonth - 1; i++)
            {
                days += MONTH_DAYS[DATAS[offset][4 + i]];
            }
            days += day;
            // Adding column 0 yields a 1-based day of the Gregorian year. For a row whose column 0
            // is 20, lunar 1/1 becomes day 21, which is January 21.
            days += DATAS[offset][0];

            int totalDay = 365;
            if (isLeapYear(year))
            {
                totalDay = 366;
            }
            // Days past the Gregorian year's length spill into the next year, so day 370 in a
            // 365-day year becomes day 5 of year+1. The length comes from the unincremented year,
            // and only one rollover is applied.
            if (days > totalDay)
            {
                year += 1;
                days -= totalDay;
            }

            month = 1;
            int[] daysOfMonth = new int[12];
            // The month table follows the possibly incremented year, so after a rollover into a
            // leap year February has 29 days.
            if (isLeapYear(year))
            {
                for (i = 0; i < 12; i++)
                {
                    daysOfMonth[i] = DAYS_MONTH[1][i];
                }
            }
            else
            {
                for (i = 0; i < 12; i++)
                {
                    daysOfMonth[i] = DAYS_MONTH[0][i];
                }
            }
            // Subtracts month lengths until the remainder is zero or below, and that month is the
            // result. For day 40 in a common year, 40-31=9 moves on to month 2, then 9-28=-19
            // stops at i=1.
            for (i = 0; i < 12; i++)
            {
                days -= daysOfMonth[i];
                if (days <= 0)
                {
                    break;
                }
                month += 1;
            }

            // Adding back the last subtracted length recovers the day within the month: 28 + (-19)
            // = 9, so day 40 is February 9. A remainder of exactly 0 gives the month's last day.
            day = daysOfMonth[i] + days;

            Date result_dt;
            result_dt.Year = year;
            result_dt.Month = month;
            result_dt.Day = day;

            return result_dt;
        }

        /// <summary>
        /// Returns this year's occurrence of myDate's month and day, with the time dropped. It
        /// returns next year's occurrence once this year's is more than GetInfoDays() days behind
        /// now. AddYears turns February 29 into February 28 in a common year.
        /// </summary>
        public static DateTime GetNextSolarDate(DateTime myDate)
        {
            DateTime theDate = myDate.Date.AddYears(DateTime.Now.Year - myDate.Year);
            // TimeSpan.Days truncates toward zero, and Now carries the time of day. With a setting
            // of 3, a date 3 days and some hours ago gives -3 and is kept, while one 4 days and
            // some hours ago gives -4 and moves to next year.
            if ((theDate - DateTime.Now).Days  < -GetInfoDays())
            {
                theDate = myDate.Date.AddYears(DateTime.Now.Year + 1 - myDate.Year);
            }
            return theDate;
        }

        /// <summary>
        /// Treats myDate's month and day as a lunar month and day and returns their Gregorian date.
        /// The year used is the current year, or myDate's year if that is later. Because the lunar
        /// date travels in a DateTime, it must also be a valid Gregorian month and day.
        /// </summary>
        public static DateTime GetNextLunarDate(DateTime myDate)
        {
            Birthday.Date yourDate;

            if (myDate.Year < DateTime.Now.Year)
            {
                yourDate.Year = DateTime.Now.Year;
            }
            else
            {
                yourDate.Year = myDate.Year;
            }
            yourDate.Month = myDate.Month;
            yourDate.Day = myDate.Day;

            // turn's year precondition applies here: a year without a DATAS row throws.
            Birthday.Date theDate = Birthday.turn(yourDate);

            // Convert.ToDateTime parses this year/month/day string with the current culture's
            // rules.
            DateTime myNewDate = Convert.ToDateTime(string.Format("{0}/{1}/{2}", theDate.Year, theDate.Month, theDate.Day));
            // This uses the same window as GetNextSolarDate. When the date is too far past, the
            // call repeats with myDate moved one year later.
            if ((myNewDate - DateTime.Now).Days  < -GetInfoDays())
            {
                return GetNextLunarDate(myDate.AddYears(1));
            }

            return myNewDate;
        }

        /// <summary>
        /// Reads the Days entry of application settings on every call. The entry must exist, and
        /// its text must parse as a 16-bit integer, or Convert.ToInt16 throws.
        /// </summary>
        public static int GetInfoDays()
        {
            System.IO.IsolatedStorage.IsolatedStorageSettings set = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings;
            return Convert.ToInt16(set["Days"].ToString());
        }
        /// <summary>
        /// Returns a signed day count from Date2 to Date1, or 0 when both fall on the same calendar
        /// day. A non-negative whole-day difference is raised by one: Date1 at midnight tomorrow
        /// against Date2 at 15:00 today differs by 0.375 days, so Days is 0 and the method returns
        /// 1.
        /// </summary>
        public static int GetDays(DateTime Date1, DateTime Date2)
        {
            if (Date1.Date == Date2.Date)
            {
                return 0;
            }
            int _DateInt = (Date1 - Date2).Days >= 0 ? (Date1 - Date2).Days + 1 : (Date1 - Date2).Days;
            // A date more than GetInfoDays() days past is replaced by the same date one year later
            // and counted again. Each level of recursion reads the setting anew.
            if (_DateInt < -GetInfoDays())
            {
                return GetDays(Date1.AddYears(1), Date2);
            }
            return _DateInt;
        }

        /// <summary>
        /// The empty string is reached only for a DayOfWeek value outside its seven named members.
        /// </summary>
        public static string GetWeek(DateTime myDate)
        {
            switch (myDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "星期一";
                case DayOfWeek.Tuesday:
                    return "星期二";
                case DayOfWeek.Wednesday:
                    return "星期三";
                case DayOfWeek.Thursday:
                    return "星期四";
                case DayOfWeek.Friday:
                    return "星期五";
                case DayOfWeek.Saturday:
                    return "星期六";
                case DayOfWeek.Sunday:
                    return "星期天";
            }
            return "";
        }
    }
}
