using JalroRel.Model;
using Xamarin.Forms;

namespace Oblatix
{
    /// <summary>
    /// The page after the splash: a menu to rescan and to open the Wi-Fi settings, and its main page
    /// with the found Oblatix networks and the selected controller's info.
    /// </summary>
    public class MasterPageX : FlyoutPage
    {
        public ContentPage MainPage { get; } = new ContentPage { Title = "Oblatix" };

        public MasterPageX()
        {
            BindingContext = MainPageViewModel.CurrentModel;

            var rescan = new Button { Text = JalroRel.App.Instance.GetTranslation("ErneutSuchen") };
            rescan.SetBinding(Button.CommandProperty, nameof(MainPageViewModel.RescanCommand));
            var settings = new Button { Text = JalroRel.App.Instance.GetTranslation("WifiEinstellungen") };
            settings.SetBinding(Button.CommandProperty, nameof(MainPageViewModel.SettingsCommand));
            Flyout = new ContentPage { Title = "Menu", Content = new StackLayout { Children = { rescan, settings } } };

            var networks = new ListView();
            networks.SetBinding(ListView.ItemsSourceProperty, nameof(MainPageViewModel.WifiSsids));
            networks.SetBinding(ListView.SelectedItemProperty, nameof(MainPageViewModel.SelectedSsid), BindingMode.TwoWay);
            var info = new Label();
            info.SetBinding(Label.TextProperty, "DeviceSelected.Info");
            MainPage.Content = new StackLayout { Children = { networks, info } };
            Detail = MainPage;
        }
    }
}
