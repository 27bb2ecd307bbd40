/*
 * Runs the whole app on one shared phone: Phone runs a MainLoop on a background thread, points the
 * app's provisioning and controller URLs at StandIn's server, and starts MainActivity on that
 * loop. Tests reach the app only through On, which runs work on the loop and blocks until it is
 * done, and WaitFor, which polls a condition there. All tests share the one app, radio and storage
 * folder, so the first start's Wi-Fi state is captured in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using JalroRel;
using JalroRel.Model;
using Oblatix.Droid;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xunit;
using Permission = Android.Content.PM.Permission;

namespace OblatixTests
{
    /// <summary>The phone: MainActivity started on the stand-in host's main loop.</summary>
    internal static class Phone
    {
        public static readonly MainLoop Loop = new MainLoop();
        public static readonly string Storage = Directory.CreateTempSubdirectory().FullName;
        public static readonly List<string> FirstShown;
        public static readonly (bool Active, string Ssid, string[] Ssids) FirstWifi;

        static Phone()
        {
            // Wi-Fi starts off and joined to no network, and Home is in range so that the
            // filtering of the scan can be checked.
            Environment.SetEnvironmentVariable("WIFI_ENABLED", "0");
            Environment.SetEnvironmentVariable("WIFI_SSID", null);
            Environment.SetEnvironmentVariable("WIFI_NETWORKS", "Home,Oblatix-01,my-OBLATIX-2");
            // This grants this machine's ident the rights Programm and Uhr, so the server answers
            // its GetProvision.php request with "Programm Uhr", which ends up in prov.txt.
            File.AppendAllText(StandIn.RightsFile, $"Android_MELVITEC_{CrossDeviceInfo.Current.Id} Programm Uhr\n");
            new Thread(Loop.Run) { IsBackground = true }.Start();
            // Shown is the live list, so FirstShown still collects MasterPageX when the splash
            // gives way to it after Start returns.
            FirstShown = Start().Shown;
            var info = DeviceInfo.Instance;
            // These are captured before any test runs, because the shared radio is already enabled
            // by the time of a later start.
            FirstWifi = (info.WifiStartIsActive, info.WifiStartNetworkSsid, info.WifiSsids.ToArray());
            WaitFor(() => Application.Current.MainPage is Oblatix.MasterPageX, 20);
        }

        public static (MainActivity Activity, List<string> Shown) Start()
        {
            JalroRel.App.Instance.ProvisioningUrl = StandIn.BaseUrl + "/GetProvision.php";
            JalroRel.App.Instance.DeviceUrl = StandIn.BaseUrl;
            DeviceInfo.Instance.StoragePath = Storage;
            var activity = new MainActivity();
            var shown = new List<string>();
            activity.PageShown += (s, page) => shown.Add(page.GetType().Name);
            On(() =>
            {
                activity.Create(null);
                activity.Start();
                activity.Resume();
                return true;
            });
            return (activity, shown);
        }

        /// <summary>
        /// Do not call this from the loop thread: the posted work would queue behind the blocked
        /// caller and never run. An exception thrown by func is rethrown to the caller.
        /// </summary>
        public static T On<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            Loop.Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception ex) { done.SetException(ex); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            // The condition is checked on the loop every 100 ms; on a timeout, the failure message
            // carries the rendered page.
            for (var until = DateTime.Now.AddSeconds(seconds); !On(condition); Thread.Sleep(100))
                Assert.True(DateTime.Now < until, "not shown in time:\n" + On(() => Host.Render(Application.Current.MainPage)));
        }

        /// <summary>What the action printed, with the app's log.</summary>
        public static string Printed(Action action)
        {
            var printed = new StringWriter();
            var console = Console.Out;
            // Console.Out is process-wide, so lines the loop thread writes in the meantime are
            // caught as well; Synchronized serializes the writes of both threads.
            Console.SetOut(TextWriter.Synchronized(printed));
            try { action(); }
            finally { Console.SetOut(console); }
            return printed.ToString();
        }
    }

    public class AppTests
    {
        [Fact]
        public void MainActivityStartsTheAppThroughTheSplash()
        {
            var first = Phone.FirstWifi;
            Assert.Equal((false, ""), (first.Active, first.Ssid));
            Assert.Equal(new[] { "Oblatix-01", "my-OBLATIX-2" }, first.Ssids);
            Assert.Equal(new[] { "MainPage", "MasterPageX" }, Phone.FirstShown);
            Assert.Equal(JalroRel.Models.Enums.AsBrand.MELVITEC, JalroRel.App.Instance.Brand);
            Assert.Equal("1.0", JalroRel.App.Instance.Version);
            Assert.Equal(("Android", Environment.MachineName), (DeviceInfo.Instance.DeviceFamily, DeviceInfo.Instance.DeviceType));
            Assert.Equal("Android_MELVITEC_" + CrossDeviceInfo.Current.Id, DeviceInfo.Instance.DeviceId);

            // A later start has both pages shown by the time Start returns, unlike the first,
            // whose MasterPageX the static constructor had to wait for.
            var second = Phone.Start();
            Assert.Equal(new[] { "MainPage", "MasterPageX" }, second.Shown);
            // Every context gets the one static radio, and WIFI_ENABLED was 0, so a true here was
            // set during the starts.
            var wifi = (Android.Net.Wifi.WifiManager)second.Activity.GetSystemService(Android.Content.Context.WifiService);
            Assert.True(wifi.IsWifiEnabled);

            string printed = Phone.Printed(() => Phone.On(() =>
            {
                second.Activity.OnRequestPermissionsResult(1, new[] { "android.permission.ACCESS_FINE_LOCATION" }, new[] { Permission.Granted });
                return true;
            }));
            Assert.Contains("Permission android.permission.ACCESS_FINE_LOCATION: Granted", printed);
        }

        [Fact]
        public void ProvisioningIsFetchedAfterTheSplashAndStoredForWhenTheServerIsDown()
        {
            Assert.Equal("Programm Uhr", File.ReadAllText(Path.Combine(Phone.Storage, "prov.txt")));

            // With Provisioning cleared and the fetch sent to this port, InitializeModel goes on
            // to CheckProvisioning, and the right must come from prov.txt.
            JalroRel.App.Instance.ProvisioningUrl = "http://127.0.0.1:" + StandIn.FreePort() + "/GetProvision.php";
            JalroRel.App.Instance.Provisioning = string.Empty;
            // InitializeModel's continuation posts back to the loop, so the task is waited on from
            // the test thread; waiting inside On would block the loop that the continuation needs.
            Phone.On(() => MainPageViewModel.CurrentModel.InitializeModel()).Wait();
            Assert.True(JalroRel.App.Instance.CheckRight("Uhr"));
        }

        [Fact]
        public void MasterPageXRescansOpensTheSettingsAndPollsTheChosenController()
        {
            Phone.Start();
            Func<string> shown = () => Host.Render(Application.Current.MainPage);
            Environment.SetEnvironmentVariable("WIFI_NETWORKS", "Oblatix-03,Cafe");
            try
            {
                Assert.True(Phone.On(() => Host.Tap(Application.Current.MainPage, "Erneut suchen")));
                // The rescan replaces the list rather than adding to it, and Cafe is dropped just
                // as Home was.
                Phone.WaitFor(() => shown().Contains("- Oblatix-03") && !shown().Contains("Oblatix-01"));

                string printed = Phone.Printed(() => Phone.On(() => Host.Tap(Application.Current.MainPage, "WiFi Einstellungen")));
                Assert.Contains("StartActivity: android.settings.WIFI_SETTINGS", printed);

                printed = Phone.Printed(() =>
                {
                    Phone.On(() => Host.Tap(Application.Current.MainPage, "Oblatix-03"));
                    // Given no DATA, the controller answers INFO with the number of bytes it
                    // holds, so this text shows that DeviceSelected.Info came from the chosen
                    // controller.
                    Phone.WaitFor(() => shown().Contains("INFO: holding"));
                });
                Assert.Contains("WiFi connect to ssid Oblatix-03", printed);
                Assert.Equal("Oblatix-03", MainPageViewModel.CurrentModel.DeviceSelected.Ssid);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WIFI_NETWORKS", "Home,Oblatix-01,my-OBLATIX-2");
                // Ends the poll, which would otherwise keep HttpRequests busy under the later tests.
                Phone.On(() => MainPageViewModel.CurrentModel.DeviceSelected = null);
            }
        }
    }
}
