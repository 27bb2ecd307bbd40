/*
 * Android launcher activity that records the app brand, version and device details in shared
 * singletons, then hands the shared layer three WiFi callbacks: open settings, scan and connect.
 * It initializes Essentials and Forms, loads the app, records whether WiFi was on and which SSID
 * was connected, turns WiFi on and runs one scan pass. The callbacks are field-initializer
 * lambdas, which cannot touch instance members, so they reach the WiFi manager through the static
 * field that OnCreate fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

using Xamarin.Forms;
using Platform = Xamarin.Essentials.Platform;

using AsB = JalroRel;
using AsBOM = JalroRel.Models;

using System.Net.NetworkInformation;


namespace Oblatix.Droid
{
    [Activity(Label = "Melvitec", Icon = "@drawable/xxxhdpi96", Theme = "@style/MainTheme", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {

        /// <summary>
        /// Static so the callback lambdas can read it; it stays null until OnCreate runs, so a
        /// callback invoked earlier would fail.
        /// </summary>
        private static Android.Net.Wifi.WifiManager WiFi;

        private Android.Net.ConnectivityManager connectivityManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Forms reads these layout resources inside base.OnCreate, so they are set before that
            // call.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            WiFi = (Android.Net.Wifi.WifiManager) GetSystemService(Context.WifiService);

            connectivityManager = (Android.Net.ConnectivityManager) GetSystemService(ConnectivityService);

            base.OnCreate(savedInstanceState);

            AsB.App.Instance.Brand = AsBOM.Enums.AsBrand.MELVITEC;
            Android.Content.Context appContext = Android.App.Application.Context;
            Android.Content.PM.PackageManager mgr = appContext.PackageManager;
            Android.Content.PM.PackageInfo info = mgr.GetPackageInfo(appContext.PackageName, Android.Content.PM.PackageInfoFlags.Activities & Android.Content.PM.PackageInfoFlags.Providers);
            AsB.App.Instance.Version = info.VersionName;

            // Registered before LoadApplication, so the shared app can invoke them as soon as it
            // starts.
            AsB.DeviceInfo.Instance.SetFuncSettings(funcOpenSettings);
            AsB.DeviceInfo.Instance.SetFuncWifiScan(funcWifiScan);
            AsB.DeviceInfo.Instance.SetFuncWifiConnect(funcWifiConnect);

            AsB.DeviceInfo.Instance.DeviceFamily = Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString();
            AsB.DeviceInfo.Instance.DeviceType = Plugin.DeviceInfo.CrossDeviceInfo.Current.Model;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);            
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            LoadApplication(new App());


            // The start state is captured before SetWifiEnabled(true) below changes it.
            AsB.DeviceInfo.Instance.WifiStartIsActive = WiFi.IsWifiEnabled;

            AsB.Logging.Instance.LogDebug("WiFi is enabled: " + WiFi.IsWifiEnabled.ToString());


            // Reading ConnectionInfo.SSID can throw when there is no connection; any failure
            // leaves an empty start SSID.
            try
            {
                AsB.DeviceInfo.Instance.WifiStartNetworkSsid = WiFi.ConnectionInfo.SSID;
                AsB.Logging.Instance.LogDebug("WiFi Current SSID: " + WiFi.ConnectionInfo.SSID);
            }
            catch (Exception)
            {
                AsB.DeviceInfo.Instance.WifiStartNetworkSsid = string.Empty;
                AsB.Logging.Instance.LogDebug("WiFi Current SSID: [not connected]");
            }

            WiFi.SetWifiEnabled(true);
            // StartScan only requests a scan, so the immediate FuncWifiScan call below reads the
            // ScanResults the system already holds.
            WiFi.StartScan();

            AsB.DeviceInfo.Instance.FuncWifiScan();
        }

        /// <summary>
        /// Forwards permission results to Xamarin.Essentials so its pending permission requests can
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The bool argument is ignored. It tries the Forms context first, then the application
        /// context, and swallows each failure, so it returns true whether or not a settings screen
        /// opened.
        /// </summary>
        private Func<bool, bool> funcOpenSettings = (s) =>
        {
            try
            {
                global::Xamarin.Forms.Forms.Context.StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));
            }
            catch (Exception)
            {

            }
            try
            {
                global::Android.App.Application.Context.StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));
            }
            catch (Exception)
            {

            }
            return true;
        };

        /// <summary>
        /// Rebuilds DeviceInfo.WifiSsids from the latest ScanResults. The bool argument is ignored
        /// and the result is always true.
        /// </summary>
        private Func<bool, bool> funcWifiScan = s =>
        {
            AsB.Logging.Instance.LogDebug("WiFi Scan");
            // A fresh list on each call keeps SSIDs from earlier scans from piling up.
            AsB.DeviceInfo.Instance.WifiSsids = new List<string>();

            // This count covers every scanned network, not only the matching ones.
            AsB.Logging.Instance.LogDebug(string.Format("WiFi Scan found {0} networks over all", WiFi.ScanResults.Count));
            foreach (Android.Net.Wifi.ScanResult sr in WiFi.ScanResults)
            {
                AsB.Logging.Instance.LogDebug("WiFi SSID List contasins " + sr.Ssid );
            }

            // Case-insensitive substring match, so "Oblatix-01" is kept; an SSID seen from
            // several access points is added once per scan result.
            WiFi.ScanResults.ToList().FindAll(x => x.Ssid.ToLower().Contains("oblatix") )
                .ForEach(x =>
            {
                AsB.Logging.Instance.LogDebug("WiFi found ssid " + x.Ssid);
                AsB.DeviceInfo.Instance.WifiSsids.Add(x.Ssid);
            });

            AsB.Logging.Instance.LogDebug(string.Format("WiFi Scan found {0} oblatix networks", AsB.DeviceInfo.Instance.WifiSsids.Count));
            return true;
        };


        /// <summary>
        /// Only logs the requested SSID and returns true; it does not change the device's WiFi
        /// connection.
        /// </summary>
        private Func<string, bool> funcWifiConnect = ssid =>
        {
            AsB.Logging.Instance.LogDebug("WiFi connect to ssid " + ssid);
            return true;
        };
    }
}
