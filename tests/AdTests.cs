/*
 * Exercises the main-page ad view end to end: a test starts AdServer.Program on a free local port,
 * makes it the default web proxy, builds a new App and navigates to MainPage, then asserts that
 * Phone.Pump sees the view's events and the server's report lines. Console output is captured per
 * test instance and restored in Dispose, which also closes the listener. The last test runs the
 * app through Phone.RunBehind with a command script instead, and checks both its output and the
 * log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using MelteRa;
using WP生日伴侣;
using Xunit;

namespace Tests
{
    /// <summary>MelteRa's ad view on the app's main page, against the ad server stand-in on a free loopback port.</summary>
    public class AdTests : IDisposable
    {
        readonly TextWriter console = Console.Out;
        readonly StringWriter log = new StringWriter();
        readonly TextWriter writer;
        HttpListener server;

        public AdTests()
        {
            writer = TextWriter.Synchronized(log);
            // From here to Dispose, every Console write in the process, from any thread, goes into
            // log through the synchronized wrapper.
            Console.SetOut(writer);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            server?.Close();
        }

        /// <summary>What the server and the phone printed.</summary>
        string Log { get { lock (writer) return log.ToString(); } }

        /// <summary>
        /// The URL is handed to ShowMainPage as a proxy address, so the app's web requests reach
        /// this server.
        /// </summary>
        string Serve(string network, string refresh)
        {
            int port = Phone.FreePort();
            server = AdServer.Program.Start(port, network, refresh);
            return "http://127.0.0.1:" + port;
        }

        static GHAdView ShowMainPage(string proxy)
        {
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            var app = new App();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            return ((MainPage)app.RootFrame.Content).AdView;
        }

        [Theory]
        [InlineData("html", AdType.Html, 480, 80)]
        [InlineData("airad", AdType.AirAd, 480, 80)]
        [InlineData("smartad", AdType.SmartAd, 300, 50)]
        public void EachKindOfAdIsShownSizedByItsStyleReportedAndClicked(string network, AdType type, double width, double height)
        {
            var proxy = Serve(network, "0");
            // Two passes, each with a new App, so a second main page must also get, report and
            // click its own ad.
            for (int page = 0; page < 2; page++)
            {
                var ad = ShowMainPage(proxy);
                DescriptionEventArgs shown = null, clicked = null;
                ad.AdSuccess += (s, e) => shown = e;
                ad.AdClick += (s, e) => clicked = e;
                Assert.True(Phone.Pump(() => shown != null && Log.Contains("event=imp")));
                Assert.Equal(type, shown.AdType);
                Assert.Equal(width, ad.Width);
                Assert.Equal(height, ad.Height);
                // Exactly one child is expected, or Single throws; a WebBrowser is clicked by
                // navigating it to a link, and any other view by Tap, which raises
                // MouseLeftButtonDown.
                var view = ad.Children.Cast<System.Windows.FrameworkElement>().Single();
                if (view is Microsoft.Phone.Controls.WebBrowser)
                    ((Microsoft.Phone.Controls.WebBrowser)view).Navigate(new Uri("http://www.example.com/ad"));
                else
                    view.Tap();
                Assert.True(Phone.Pump(() => clicked != null && Log.Contains("event=click")));
            }
        }

        [Fact]
        public void NoAdOrNoServerRaisesAdFailure()
        {
            var ad = ShowMainPage(Serve("none", "0"));
            bool failed = false;
            ad.AdFailure += (s, e) => failed = true;
            Assert.True(Phone.Pump(() => failed && Log.Contains("event=fail")));

            // Nothing listens on this free port, so the request itself fails and there is no
            // server log to wait for.
            ad = ShowMainPage("http://127.0.0.1:" + Phone.FreePort());
            failed = false;
            ad.AdFailure += (s, e) => failed = true;
            Assert.True(Phone.Pump(() => failed));
        }

        [Fact]
        public void RefreshBringsANewAdEveryGRefreshSeconds()
        {
            // Refresh is "1" here and "0" elsewhere; two AdSuccess events and two getad.php
            // requests show a second fetch.
            var ad = ShowMainPage(Serve("html", "1"));
            int shown = 0;
            ad.AdSuccess += (s, e) => shown++;
            Assert.True(Phone.Pump(() => shown >= 2));
            Assert.True(Regex.Matches(Log, "getad.php").Count >= 2);
        }

        [Fact]
        public void HtmlAdLinksOpenTheMarketplaceOrTheBrowserAndTheRunIsReported()
        {
            var id = Guid.NewGuid().ToString();
            var output = Phone.RunBehind(Serve("html", "0"), Phone.NewHome(), "wait 4", "show",
                "link http://www.windowsphone.com/zh-cn/store/app/birthday/apps/" + id, "link http://www.example.com/ad", "exit");
            Assert.Contains("WebBrowser 480x80", output);
            Assert.Contains("MarketplaceDetailTask " + id, output);
            Assert.Contains("WebBrowserTask http://www.example.com/ad", output);
            foreach (var report in new[] { "type=au_start", "type=day_activity", "type=app_activity", "event=imp", "event=click" })
                Assert.Contains(report, Log);
            Assert.Contains("type=au_end", Log);
            // The store link and the browser link count as two clicks against one impression.
            Assert.Contains("&imps=1&clicks=2&", Log);
        }
    }
}
