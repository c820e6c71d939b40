/*
 * Checks the app's rules by calling its classes directly, without starting the host:
 * lunar-to-solar conversion, days-left and next-date arithmetic, ad header parsing and platform
 * choice, the once-a-day activity flag, and the save, update and delete round trip through
 * MainViewModel. Settings and the view model are shared process state, so these tests rely on test
 * parallelization being turned off.
 */
using System;
using System.IO.IsolatedStorage;
using System.Net;
using MelteRa;
using MelteRa.Classes;
using WP生日伴侣;
using Xunit;

namespace Tests
{
    /// <summary>The rules that the app and its ads rest on.</summary>
    public class RuleTests
    {
        public RuleTests()
        {
            // xUnit makes a new instance for each test, so every test starts with a window of 3
            // days. With this window, a date two days past still counts, and a date four days past
            // rolls over to next year.
            IsolatedStorageSettings.ApplicationSettings["Days"] = 3;
        }

        /// <summary>
        /// Returns only the year, month and day, so results compare exactly with DateTime values
        /// that have no time of day.
        /// </summary>
        static DateTime Solar(int year, int month, int day)
        {
            var date = Birthday.turn(new Birthday.Date { Year = year, Month = month, Day = day });
            return new DateTime(date.Year, date.Month, date.Day);
        }

        [Fact]
        public void LunarDatesTurnIntoSolarDatesBeforeAndAfterALeapMonth()
        {
            // Lunar new year 2026 falls on 17 February. In 2020, lunar 4/1 comes before that
            // year's leap month and 5/5 comes after it.
            Assert.Equal(new DateTime(2026, 2, 17), Solar(2026, 1, 1));
            Assert.Equal(new DateTime(2023, 6, 22), Solar(2023, 5, 5));
            Assert.Equal(new DateTime(2020, 6, 25), Solar(2020, 5, 5));
            Assert.Equal(new DateTime(2020, 4, 23), Solar(2020, 4, 1));
        }

        [Fact]
        public void DaysLeftAreZeroTodayAndRollOverAfterTheDaysWindow()
        {
            var now = DateTime.Now;
            // GetDays takes the date and the current moment. It gives 0 for today, a positive
            // count ahead, and a negative count only within the window.
            Assert.Equal(0, Birthday.GetDays(now.Date, now));
            Assert.Equal(1, Birthday.GetDays(now.Date.AddDays(1), now));
            Assert.Equal(-2, Birthday.GetDays(now.Date.AddDays(-2), now));
            Assert.InRange(Birthday.GetDays(now.Date.AddDays(-4), now), 300, 366);
        }

        [Fact]
        public void NextDatesStayWithinTheDaysWindowAndRollOverAfterIt()
        {
            var twoDaysAgo = DateTime.Today.AddDays(-2);
            var fourDaysAgo = DateTime.Today.AddDays(-4);
            Assert.Equal(twoDaysAgo, Birthday.GetNextSolarDate(new DateTime(1990, twoDaysAgo.Month, twoDaysAgo.Day)));
            // The birth year 1990 is ignored. Four days ago is outside the 3-day window, so the
            // next date is one year later.
            Assert.Equal(fourDaysAgo.AddYears(1), Birthday.GetNextSolarDate(new DateTime(1990, fourDaysAgo.Month, fourDaysAgo.Day)));
            var leapDay = Birthday.GetNextSolarDate(new DateTime(2000, 2, 29));
            // A 29 February birthday lands on 28 February in a year that is not a leap year.
            Assert.Equal(new DateTime(leapDay.Year, 2, DateTime.IsLeapYear(leapDay.Year) ? 29 : 28), leapDay);
            Assert.InRange((leapDay - DateTime.Now).Days, -3, 366);
            var lunarNewYear = Birthday.GetNextLunarDate(new DateTime(1990, 1, 1));
            Assert.InRange((lunarNewYear - DateTime.Now).Days, -3, 400);
            // The next lunar date must be lunar 1/1 of the same year, turned into a solar date.
            Assert.Equal(Solar(lunarNewYear.Year, 1, 1), lunarNewYear);
        }

        [Fact]
        public void AdHeadersGiveSizeKeysAndDebugFlagOrTheDefaults()
        {
            var headers = new WebHeaderCollection();
            headers["G-Style"] = "{\"width\":300,\"height\":50}";
            // The "|;|" separator splits this value into app id, unit id and debug flag.
            headers["G-NetworkKeys"] = "app1|;|unit1|;|true";
            var settings = CommonUtil.GetAdSettingsInfo(headers);
            Assert.Equal(300, settings.Width);
            Assert.Equal(50, settings.Height);
            Assert.Equal("app1", settings.AppId);
            Assert.Equal("unit1", settings.UnitId);
            Assert.True(settings.IsDebugMode);

            // With no headers, the result is 480 by 80, no app id and debug off.
            settings = CommonUtil.GetAdSettingsInfo(new WebHeaderCollection());
            Assert.Equal(480, settings.Width);
            Assert.Equal(80, settings.Height);
            Assert.Null(settings.AppId);
            Assert.False(settings.IsDebugMode);
        }

        /// <summary>
        /// AdType "0" gives Html. With AdType "1", the network type chooses the platform, and an
        /// empty network type gives None.
        /// </summary>
        [Theory]
        [InlineData("0", "107", AdType.Html)]
        [InlineData("1", "107", AdType.AirAd)]
        [InlineData("1", "94", AdType.SmartAd)]
        [InlineData("1", "", AdType.None)]
        public void PlatformComesFromAdTypeAndNetworkType(string adType, string networkType, AdType platform)
        {
            Assert.Equal(platform, CommonUtil.GetPlatformType(new AdSettingsInfo { AdType = adType, Type = networkType }));
        }

        [Fact]
        public void DayActivityIsSentOnceADay()
        {
            var yesterday = DateTime.Now.AddDays(-1);
            StorageUtil.AddOrUpdateStoragInfo(new SettingsInfo { LastDayActivity = new DateInfo(yesterday.Year, yesterday.Month, yesterday.Day) }, ConstantStr.GH_SettingsInfo);
            CommonUtil.InitSettingsInfo();
            Assert.True(CommonUtil.IsSendDayActivit());
            // The first check today returns true. A second check on the same day must return
            // false.
            Assert.False(CommonUtil.IsSendDayActivit());
        }

        [Fact]
        public void EntriesSavedUpdatedAndDeletedReadBackFromStorage()
        {
            var model = MainViewModel.GetInstance();
            var kept = new MyTable { Title = "张三", DT = "1990/5/17", DType = "阳历", Sex = "男", Note = "13800000000" };
            var gone = new MyTable { Title = "李四", DT = "1991/6/18", DType = "阳历", Sex = "女", Note = "13900000000" };
            Assert.True(model.SaveData(kept));
            Assert.True(model.SaveData(gone));
            Assert.NotEqual(kept.Index, gone.Index);
            Assert.True(model.UpdateData(kept, new MyTable { Title = "王五", DT = "1992/7/19", DType = "农历", Sex = "纪念日", Note = "" }));
            model.DeleteData(gone);

            // Reloads Items from storage, so the asserts below read what was stored rather than
            // objects held in memory.
            model.SelectData();
            var item = Assert.Single(model.Items, i => i.Index == kept.Index);
            Assert.Equal(new[] { "王五", "1992/7/19", "农历", "纪念日" }, new[] { item.Title, item.DT, item.DType, item.Sex });
            Assert.DoesNotContain(model.Items, i => i.Index == gone.Index);
            // An update with no original entry is refused.
            Assert.False(model.UpdateData(null, item));
        }
    }
}
