using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the app in PhoneHost as a user does, and gives this process a phone storage of its own.</summary>
    static class Phone
    {
        [ModuleInitializer]
        internal static void NewStorage()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        }

        internal static string NewHome() { return Directory.CreateTempSubdirectory().FullName; }

        /// <summary>One run of the app on the phone whose storage is in home; returns what the host printed.</summary>
        internal static string RunBehind(string proxy, string home, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardInputEncoding = new UTF8Encoding(false),
            };
            start.Environment["XDG_DATA_HOME"] = home;
            start.Environment["http_proxy"] = proxy;
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write(string.Join("\n", commands) + "\n");
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }

        internal static string Run(string home, params string[] commands) { return RunBehind("http://127.0.0.1:9", home, commands); }

        internal static string[] AddBirthday(string name, string number, string date)
        {
            return new[] { "contact " + name + " " + number, "tap 添加", "tap 选择联系人", "date DP_DT " + date, "tap 保存" };
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs the UI work queued for the dispatcher until done() or ten seconds.</summary>
        internal static bool Pump(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Dispatcher.Run();
                Thread.Sleep(50);
            }
            return done();
        }
    }
}
