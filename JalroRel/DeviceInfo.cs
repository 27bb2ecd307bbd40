/*
 * Holds one shared record of device facts, the file paths the app stores data under, and callbacks
 * through which shared code asks the platform layer to open settings, scan for Wi-Fi networks or
 * join one. Each callback must be registered with its Set method before the matching Func method
 * is called; otherwise Invoke on the null field throws NullReferenceException. The callbacks'
 * return values are discarded.
 */
using JalroRel.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;

namespace JalroRel
{
    public sealed class DeviceInfo
    {
        private static DeviceInfo _instance;
        private Func<bool, bool> _funcSettings;
        private Func<bool, bool> _funcWifiScan;
        private Func<string, bool> _funcWifiConnect;

        public string DeviceFamily { get; set; } = string.Empty;
        public string DeviceLanguage { get; set; } = "de";

        public List<string> WifiSsids { get; set; } = new List<string>();

        private DeviceInfo()
        {
            // All storage paths below are combined onto this folder, so changing StoragePath moves
            // the provisioning, saved-lines and language files together.
            StoragePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public static DeviceInfo Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DeviceInfo();

                return _instance;
            }
        }
        public string DevicePlatform
        {
            get
            {
                // The Xamarin.Essentials type is fully qualified because this class is itself
                // named DeviceInfo and would otherwise shadow it.
                return Xamarin.Essentials.DeviceInfo.Platform.ToString();
            }
        }
        public string DeviceType { get; set; }
        public string DeviceId { get; set; }

        public string StoragePath { get; set; }
        public string StorageSaveProvisioning
        {
            get
            {
                return Path.Combine(StoragePath, "prov.txt");
            }
        }
        public string StorageSaveFilename
        {
            get
            {
                return Path.Combine(StoragePath, "SavedLines.json");
            }
        }
        public string StorageLanguageFilename
        {
            get
            {
                return Path.Combine(StoragePath, "Language.txt");
            }
        }

        public void SetFuncSettings(Func<bool, bool> func)
        {
            _funcSettings = func;
        }

        public void FuncSettings()
        {
            Logging.Instance.LogDebug("FuncSettings()");
            _funcSettings.Invoke(true);
        }

        public string WifiStartNetworkSsid { get; set; }
        public bool WifiStartIsActive { get; set; }

        public void SetFuncWifiScan(Func<bool, bool> func)
        {
            _funcWifiScan = func;
        }
        public void FuncWifiScan()
        {
            Logging.Instance.LogDebug("FuncWifiScan()");
            _funcWifiScan.Invoke(true);
        }

        public void SetFuncWifiConnect(Func<string, bool> func)
        {
            _funcWifiConnect = func;
        }

        public void FuncWifiConnect(string ssid)
        {
            Logging.Instance.LogDebug("FuncWifiConnect(" + ssid + ")");
            _funcWifiConnect.Invoke(ssid);
        }
    }
}
