/*
 * Holds one shared record of device details, storage file paths and Wi-Fi state. It also holds
 * three callbacks that callers supply. Each Set method stores a delegate, and the matching Func
 * method logs and then invokes it. The setter must therefore be called before its invoker, or the
 * call fails on a null delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AppCore
{
    public sealed class DeviceInformation
    {
        #region Constructors

        private static DeviceInformation _instance;

        private Func<bool, bool> _funcSettings = null;
        private Func<bool, bool> _funcWifiScan = null;
        private Func<string, bool> _funcWifiConnect = null;

        private DeviceInformation()
        {
            StoragePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Created on first access; the constructor fills StoragePath from the user's documents
        /// folder.
        /// </summary>
        public static DeviceInformation Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeviceInformation();
                }

                return _instance;
            }
        }
        #endregion       

        public string DeviceOs { get; set; } = string.Empty;
        public string DeviceFamily { get; set; } = string.Empty;
        public string DeviceType { get; set; } = string.Empty;
        public string DeviceId { get; set; }
        public string DeviceLanguage { get; set;  } = "de";
        public string StoragePath { get; set; }

        /// <summary>
        /// Each path is rebuilt on every read, so changing StoragePath moves all three file paths
        /// at once.
        /// </summary>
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

        /// <summary>
        /// Always passes true and discards the callback's bool result; FuncWifiScan below works the
        /// same way.
        /// </summary>
        public void FuncSettings()
        {
            Logging.Instance.LogDebug("FuncSettings()");

            _funcSettings(true);
        }

        public List<string> WifiSsids { get; set; } = new List<string>();
        public string WifiStartNetworkSsid { get; set; }
        public bool WifiStartIsActive { get; set; }

        public void SetFuncWifiScan(Func<bool, bool> func)
        {
            _funcWifiScan = func;
        }

        public void FuncWifiScan()
        {
            Logging.Instance.LogDebug("FuncWifiScan()");

            _funcWifiScan(true);
        }

        public void SetFuncWifiConnect(Func<string, bool> func)
        {
            _funcWifiConnect = func;
        }

        /// <summary>
        /// The ssid is passed to the callback unchanged and is also written into the debug log.
        /// </summary>
        public void FuncWifiConnect(string ssid)
        {
            Logging.Instance.LogDebug("FuncWifiConnect(" + ssid + ")");

            _funcWifiConnect(ssid);
        }


    }
}
