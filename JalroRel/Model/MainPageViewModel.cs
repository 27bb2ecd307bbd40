using AppCore.Interfaces;
using AppCore.ModelBase;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalroRel.Model
{
    public class MainPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The loaded model; null until the first InitializeModel.
        /// </summary>
        public static MainPageViewModel CurrentModel { get; private set; }

        public bool IsBusy
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public OblatixDevice DeviceSelected
        {
            get { return Get<OblatixDevice>(); }
            set { Set(value, new[] { nameof(DeviceIsSelected) }); }
        }

        public bool DeviceIsSelected => DeviceSelected != null;

        /// <summary>
        /// The Oblatix networks of the last Wi-Fi scan, which replaces the list.
        /// </summary>
        public List<string> WifiSsids => DeviceInfo.Instance.WifiSsids;

        /// <summary>
        /// Choosing a network connects to it and selects its controller.
        /// </summary>
        public string SelectedSsid
        {
            get { return Get<string>(); }
            set
            {
                if (Set(value) && value != null)
                {
                    DeviceInfo.Instance.FuncWifiConnect(value);
                    DeviceSelected = new OblatixDevice(value);
                }
            }
        }

        public Command RescanCommand { get; } = new Command(() => DeviceInfo.Instance.FuncWifiScan());

        public Command SettingsCommand { get; } = new Command(() => DeviceInfo.Instance.FuncSettings());

        /// <summary>
        /// Fetches this device's provisioning, or loads the stored one where that brings nothing.
        /// </summary>
        public async Task InitializeModel()
        {
            IsBusy = true;
            await Task.Run(() =>
            {
                App.Instance.GetProvisioning();
                if (string.IsNullOrEmpty(App.Instance.Provisioning))
                    App.Instance.CheckProvisioning();
            });
            IsBusy = false;
            CurrentModel = this;
        }

        public void RaiseEmptyEvent()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
