/*
 * Holds one controller chosen by its SSID: the constructor fixes its address, and getInfo sends
 * the INFO command there and stores the reply in Info, which the main page shows through
 * DeviceSelected.Info.
 */
using AppCore.ModelBase;

namespace JalroRel.Model
{
    /// <summary>
    /// An Oblatix controller, reached on its own Wi-Fi network at App.DeviceUrl.
    /// </summary>
    public class OblatixDevice : ViewModelBase
    {
        public OblatixDevice(string ssid)
        {
            Ssid = ssid;
            // This is read once, so a later change to App.DeviceUrl does not move a device already
            // made.
            BaseUrl = App.Instance.DeviceUrl;
        }

        public string Ssid { get; }

        public string BaseUrl { get; }

        public bool IsBusy
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string Info
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public void getInfo()
        {
            IsBusy = true;
            Info = HttpRequests.Instance.GetCommandResponse(BaseUrl, "INFO");
            IsBusy = false;
        }
    }
}
