/*
 * Keeps one app-wide instance that holds the brand, the UI language with its German/English string
 * table, and the device's provisioning text. OnStart must run before OnSleep or OnResume, because
 * those only toggle the timer that SetTimer creates. Provisioning text reaches the Provisioning
 * field in one of two ways. GetProvisioning downloads it and caches it in a file, and
 * CheckProvisioning reloads that cached file. CheckRight then searches the text for a right name.
 */
using JalroRel.Communikation;
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.IO;
using System.Linq;
using JalroRel.Models.Enums;

namespace JalroRel
{
    public sealed class App
    {
        private static Timer aTimer;
        private static App _instance;

        public AsBrand Brand { get; set; } = AsBrand.Oblatix;

        public string TranslationLanguage { get; set; } = "de";
        /// <summary>
        /// Maps each key to a pair whose Item1 is the German text and Item2 the English one;
        /// GetTranslation picks the item by TranslationLanguage.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> Translations = new Dictionary<string, Tuple<string, string>>();

        /// <summary>
        /// Holds the last provisioning text; CheckRight returns false while it is null or empty.
        /// </summary>
        public string Provisioning = string.Empty;

        /// <summary>
        /// The provisioning server's GetProvision.php; OBLATIX_PROVISIONING_URL overrides it.
        /// </summary>
        public string ProvisioningUrl { get; set; } = Environment.GetEnvironmentVariable("OBLATIX_PROVISIONING_URL")
            ?? "http://www.provisioning.example/Kunden/Oblatix/TestDevice/GetProvision.php";

        /// <summary>
        /// The controller's address on its own Wi-Fi network; OBLATIX_DEVICE_URL overrides it.
        /// </summary>
        public string DeviceUrl { get; set; } = Environment.GetEnvironmentVariable("OBLATIX_DEVICE_URL") ?? "http://192.168.4.1";

        /// <summary>
        /// Fills the translation table once, so every GetTranslation call can rely on the keys
        /// added in FillTranslations.
        /// </summary>
        private App()
        {
            FillTranslations();
        }

        public static App Instance
        {
            get
            {
                // Creates the instance lazily on first access; later calls return the same object.
                if (_instance == null)
                    _instance = new App();

                return _instance;
            }
        }

        public bool IsActive { get; set; }

        public void OnStart()
        {
            IsActive = true;
            // SetTimer builds a new timer each time and is the only place aTimer is assigned, so
            // OnSleep and OnResume need OnStart to have run first.
            SetTimer();

            Logging.Instance.LogDebug("OnStart()");
        }

        public void OnSleep()
        {
            IsActive = false;
            aTimer.Enabled = false;

            Logging.Instance.LogDebug("OnSleep()");
        }

        public void OnResume()
        {
            IsActive = true;
            aTimer.Enabled = true;

            Logging.Instance.LogDebug("OnResume()");
        }

        public string Version { get; set; }

        private static void SetTimer()
        {
            Logging.Instance.LogDebug("SetTimer()");

            // Create a timer with a two second interval.
            aTimer = new System.Timers.Timer(2000);

            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += OnTimedEvent;
            // AutoReset makes Elapsed fire every 2000 ms rather than once, and with no
            // synchronizing object the handler runs on a thread-pool thread.
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                if (Instance.IsActive)
                {
                }
            }
            catch (Exception ex)
            {
                // Any exception raised during a tick is logged here instead of escaping the timer
                // thread.
                Logging.Instance.LogError("Exeption at OnTimedEvent(): " + ex.Message);
            }
        }

        public string GetTranslation(string key)
        {
            // Language codes other than "de" and "en" yield the literal "TransError"; an unknown
            // key throws KeyNotFoundException from the dictionary indexer.
            if (TranslationLanguage == "de")
            {
                return Translations[key].Item1;
            }
            else if (TranslationLanguage == "en")
            {
                return Translations[key].Item2;
            }
            else
            {
                return "TransError";
            }
        }

        public string GetTranslation(string key, Array data)
        {
            if (TranslationLanguage == "de")
            {
                // The Array is cast element by element to object[] so that value-type arrays such
                // as int[] still work as format arguments; e.g. key AktuellXZeilen with new[] { 5
                // } and language "en" gives "Currently 5 Lines".
                return String.Format(Translations[key].Item1, data.Cast<object>().ToArray());
            }
            else if (TranslationLanguage == "en")
            {
                return String.Format(Translations[key].Item2, data.Cast<object>().ToArray());
            }
            else
            {
                return "TransError";
            }
        }

        private void FillTranslations()
        {
            AddTranslation("ErneutSuchen", "Erneut suchen", "Rescan Devices");
            AddTranslation("WifiEinstellungen", "WiFi Einstellungen", "WiFi Settings");
            AddTranslation("UhrStellen", "Uhr stellen", "Set time");
            AddTranslation("ZeileHinzu", "Zeile hinzufügen", "Add new line");
            AddTranslation("ErneutAuslesen", "Erneut auslesen", "re read out");
            AddTranslation("SichernImTelefon", "Sichern im Telefon", "Save at phone");
            AddTranslation("LadenVomTelefon", "Laden vom Telefon", "Load from phone");
            // This entry contains a {0} placeholder, so it needs the GetTranslation overload that
            // formats data; the plain overload returns the braces unfilled.
            AddTranslation("AktuellXZeilen", "Aktuell {0} Programzeilen", "Currently {0} Lines");
        }
        private void AddTranslation(string key, string de, string en)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each key may be added
            // only once.
            Translations.Add(key, new Tuple<string, string>(de, en));
        }

        public void GetProvisioning()
        {
            // The device id is appended unescaped; e.g. DeviceId "A1" yields ProvisioningUrl
            // followed by "?Ident=A1".
            var url = ProvisioningUrl + "?Ident=" + DeviceInfo.Instance.DeviceId;
            Provisioning = Http.GetString(url, 7000);

            // Only a non-empty response overwrites the cached file, so a failed download leaves
            // the previous copy for CheckProvisioning, although the in-memory field has already
            // been replaced.
            if (!string.IsNullOrEmpty(Provisioning))
            {
                File.WriteAllText(DeviceInfo.Instance.StorageSaveProvisioning, Provisioning);
            }
        }

        public void CheckProvisioning()
        {
            // Without a cached file, Provisioning keeps its current value.
            if (File.Exists(DeviceInfo.Instance.StorageSaveProvisioning))
            {
                Provisioning = File.ReadAllText(DeviceInfo.Instance.StorageSaveProvisioning);
            }
        }

        public bool CheckRight(string rightName)
        {
            Logging.Instance.LogDebug("Check right");

            // A right is granted when its name occurs anywhere in the text, as a case-sensitive
            // ordinal substring match.
            if (!string.IsNullOrEmpty(Provisioning))
            {
                if (Provisioning.Contains(rightName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
