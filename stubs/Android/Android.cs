// Stand-in for the Android platform: only the members that MainActivity calls. The package name and
// version come from the app's AndroidManifest.xml; the Wi-Fi radio around the phone comes from the
// environment: WIFI_ENABLED (1 or 0, at start), WIFI_SSID (the network the phone is on) and
// WIFI_NETWORKS (the SSIDs in range, comma-separated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // The calls through which the host drives the lifecycle, as Android does.
        public void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void Start() => OnStart();
        public void Resume() => OnResume();
        public void Pause() => OnPause();
        public void Stop() => OnStop();

        /// <summary>Prints the action: that is the screen the phone would open.</summary>
        public override void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent.Action);
        }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";

        public object GetSystemService(string name)
        {
            if (name == WifiService)
                return Net.Wifi.WifiManager.Radio;
            return name == ConnectivityService ? new Net.ConnectivityManager() : null;
        }

        public PackageManager PackageManager => new PackageManager();

        public string PackageName => PackageManager.Manifest.Attribute("package").Value;

        /// <summary>Outside an activity Android needs the new-task flag, which no caller sets.</summary>
        public virtual void StartActivity(Intent intent)
        {
            throw new InvalidOperationException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
        }
    }

    public class Intent
    {
        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Providers = 8
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        internal XElement Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        /// <summary>
        /// Both arguments are ignored and the version is read from the local manifest, whereas
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo { VersionName = Manifest.Attribute(AndroidNs + "versionName").Value };
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
    }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager
    {
        private static WifiManager radio;
        private bool scanned;

        internal static WifiManager Radio => radio ?? (radio = new WifiManager());

        public bool IsWifiEnabled { get; private set; } = Environment.GetEnvironmentVariable("WIFI_ENABLED") == "1";

        /// <summary>
        /// Here the change takes effect at once and is always accepted; on Android the radio
        /// switches asynchronously, and for apps targeting API 29 or later the call always fails
        /// and returns false.
        /// </summary>
        public bool SetWifiEnabled(bool enabled)
        {
            IsWifiEnabled = enabled;
            return true;
        }

        /// <summary>Null while the phone is on no network.</summary>
        public WifiInfo ConnectionInfo
        {
            get
            {
                string ssid = Environment.GetEnvironmentVariable("WIFI_SSID");
                return IsWifiEnabled && !string.IsNullOrEmpty(ssid) ? new WifiInfo { SSID = ssid } : null;
            }
        }

        /// <summary>
        /// Here the results are ready as soon as this returns; on Android a scan finishes later and
        /// is announced by a broadcast.
        /// </summary>
        public bool StartScan()
        {
            scanned = IsWifiEnabled;
            return scanned;
        }

        /// <summary>The networks in range now, once a scan was started, while Wi-Fi is on.</summary>
        public IList<ScanResult> ScanResults
        {
            get
            {
                string networks = Environment.GetEnvironmentVariable("WIFI_NETWORKS") ?? "";
                return (IsWifiEnabled && scanned ? networks.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
                    .Select(ssid => new ScanResult { Ssid = ssid.Trim() }).ToList();
            }
        }
    }

    public class WifiInfo
    {
        /// <summary>
        /// This holds the bare name, while Android's WifiInfo wraps a UTF-8 SSID in double quotes.
        /// </summary>
        public string SSID { get; set; }
    }

    public class ScanResult
    {
        public string Ssid { get; set; }
    }
}
