/*
 * Drives the birthday app through Phone.Run, which takes a home folder from Phone.NewHome plus a
 * script of tap, type, date and show commands, and returns what was printed, with each page
 * starting at a "== " line. Phone.AddBirthday gives the commands that add one entry, and With
 * appends more. The checks look for fields, MessageBox lines and task lines, often only in the
 * last page shown.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using WP生日伴侣;
using Xunit;

namespace Tests
{
    /// <summary>What the app does, each run in PhoneHost on a new phone.</summary>
    public class AppTests
    {
        /// <summary>
        /// The text from the last "== " on is the page printed by the final show; output with no
        /// such line makes LastIndexOf return -1 and Substring throw.
        /// </summary>
        static string LastPage(string output) { return output.Substring(output.LastIndexOf("== ")); }

        static string[] With(string[] first, params string[] then) { return first.Concat(then).ToArray(); }

        [Fact]
        public void StartListsAnAddedBirthdayWithNextDateDaysLeftAndWeekday()
        {
            var next = DateTime.Today.AddDays(1);
            var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-" + next.ToString("MM-dd")), "show"));
            Assert.Contains("ApplicationTitle: 纪念日提醒(" + DateTime.Today.ToString("yyyy年MM月dd日") + ")", output);
            // The weekday is indexed by DayOfWeek in "天一二三四五六", so Sunday (0) gives 天 and
            // Wednesday (3) gives 三; the 1 before the next date is the days left to a birthday set
            // for tomorrow.
            Assert.Contains("1. 张三 | " + new DateTime(1990, next.Month, next.Day) + " | 阳历 | 1 | " + next + " | 星期" + "天一二三四五六"[(int)next.DayOfWeek], output);
        }

        [Fact]
        public void AddRefusesAnEmptyTitleAndYearsOutside1936To2028()
        {
            // 1935-12-31 and 2029-01-01 lie one day outside each end of 1936 to 2028; the first is
            // tried as a birthday and the second as a 纪念日, so each gets its own message and the
            // run stays on AddPage.
            var output = Phone.Run(Phone.NewHome(), "tap 添加", "tap 保存", "type TB_Title 张三", "date DP_DT 1935-12-31", "tap 保存",
                "tap 纪念日", "date DP_DT 2029-01-01", "tap 保存", "show");
            Assert.Contains("MessageBox [添加提醒] 联系人不能为空！", output);
            Assert.Contains("MessageBox [添加提醒] 生日范围应在[1936-2028]之间！", output);
            Assert.Contains("MessageBox [添加提醒] 纪念日范围应在[1936-2028]之间！", output);
            Assert.StartsWith("== AddPage", LastPage(output));
        }

        [Fact]
        public void EditShowsTheEntryAndSavesTheChange()
        {
            var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-05-17"),
                "tap 1 修改", "show", "type TB_Title 王五", "tap 保存", "show"));
            Assert.Contains("PageTitle: 查看/修改\n(x) 男", output);
            Assert.Contains("TB_Title: [张三]", output);
            Assert.Contains("DP_DT: 1990-05-17", output);
            Assert.Contains("TB_Note: [13800000000]", output);
            Assert.Contains("1. 王五 | ", LastPage(output));
        }

        [Fact]
        public void DeleteAsksAndRemovesTheEntry()
        {
            // MessageBox here always answers OK, so the confirmation goes through and 李四 moves up
            // to entry 1.
            var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-05-17").Concat(Phone.AddBirthday("李四", "13900000000", "1991-06-18")).ToArray(),
                "tap 1 删除", "show"));
            Assert.Contains("] 确定要删除选定的纪念日吗?", output);
            Assert.Contains("1. 李四 | ", LastPage(output));
            Assert.DoesNotContain("张三", LastPage(output));
        }

        [Fact]
        public void CallDialsTheEntrysNumber()
        {
            var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-05-17"), "tap 1 拨号"));
            Assert.Contains("PhoneCallTask 13800000000 张三", output);
        }

        [Fact]
        public void TextPromptsForAnAnniversaryAndOffersGreetingsForABirthday()
        {
            // Entry 2, the anniversary, gets an SMS with no recipient and a prompt body; entry 1,
            // the birthday, opens a greeting page whose 发送 sends to the stored number, and the run
            // ends back on MainPage.
            var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-05-17"),
                "tap 添加", "tap 纪念日", "type TB_Title 结婚纪念日", "date DP_DT 2010-10-01", "tap 保存",
                "tap 2 短信", "tap 1 短信", "show", "tap 换一换", "tap 发送", "tap 取消", "show"));
            Assert.Contains("SmsComposeTask To= Body=[结婚纪念日]纪念日，写点什么吧!", output);
            var greetings = Rebirthday.生日短信.Split('▲');
            Assert.Contains(greetings, g => output.Contains("TB_Info: " + g + "\n"));
            Assert.Contains(greetings, g => output.Contains("SmsComposeTask To=13800000000 Body=" + g + "\n"));
            Assert.StartsWith("== MainPage", LastPage(output));
        }

        [Fact]
        public void ReadingShowsTheDayOfBirthInAChineseCultureAndRefusesAnniversaries()
        {
            // Set for this test only and cleared in finally; the expected 1990/5/17 form of the
            // date depends on it.
            Environment.SetEnvironmentVariable("LC_ALL", "zh_CN.UTF-8");
            try
            {
                var output = Phone.Run(Phone.NewHome(), With(Phone.AddBirthday("张三", "13800000000", "1990-05-17"),
                    "tap 添加", "tap 纪念日", "type TB_Title 结婚纪念日", "tap 保存", "show", "tap 2 生日解码", "tap 1 生日解码", "show"));
                Assert.Contains("1. 张三 | 1990/5/17 ", output);
                Assert.Contains("] 抱歉，生日才能解码哦!", output);
                Assert.Contains("== ShowInfo", output);
                // A birth on the 17th must show the text held in Rebirthday.十七.
                Assert.Contains("TB_Info: " + Rebirthday.十七 + "\n", output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LC_ALL", null);
            }
        }

        [Fact]
        public void SettingsOpenOnANewPhoneAndKeepOnlyDaysFrom0To10()
        {
            // The first show has the new-phone defaults: 3 days, no password and login off. Then
            // 11, one over the limit, and 三, not a number, are refused with different messages,
            // while 10, the inclusive top, is kept.
            var output = Phone.Run(Phone.NewHome(), "tap 设置", "show", "type Txt_NextDay 11", "tap 保存", "type Txt_NextDay 三", "tap 保存",
                "type Txt_NextDay 10", "tap 保存", "tap 设置", "show");
            Assert.Contains("Txt_NextDay: [3]\n密码\nPB_PWD: []\n[ ] 启动时登录", output);
            Assert.Contains("MessageBox [设置] 天数应在0－10之间！", output);
            Assert.Contains("MessageBox [设置] 天数填写有误！", output);
            Assert.Contains("Txt_NextDay: [10]", LastPage(output));
        }

        [Fact]
        public void LoginOnStartAsksForThePasswordAfterARestartAndTheDataIsKept()
        {
            // One home serves both runs: the first stores password 1234 with login at start, and
            // the second opens on Login, refuses 0000, accepts 1234 and still lists the earlier
            // entry.
            var home = Phone.NewHome();
            Phone.Run(home, With(Phone.AddBirthday("张三", "13800000000", "1990-05-17"), "tap 设置", "type PB_PWD 1234", "tap 启动时登录", "tap 保存"));
            var output = Phone.Run(home, "show", "type PB_PWD 0000", "tap 登录", "type PB_PWD 1234", "tap 登录", "show");
            Assert.Contains("== Login", output);
            Assert.Contains("MessageBox [登录] 密码错误！", output);
            Assert.Contains("1. 张三 | ", LastPage(output));
        }

        [Fact]
        public void AboutOpens()
        {
            Assert.StartsWith("== About", LastPage(Phone.Run(Phone.NewHome(), "tap 关于", "show")));
        }
    }
}
