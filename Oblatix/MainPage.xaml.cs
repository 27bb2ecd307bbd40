/*
 * Sets up the main page: it hides the shared ad banner, binds a new MainPageViewModel, and builds
 * a device id from the platform, brand and hardware id. It then starts a one-second repeating
 * timer. On each tick, while the app is active, it either asks the selected device for its info or
 * raises the view model's empty event, and it acts only when nothing it checks is busy.
 */
using JalroRel;
using JalroRel.Model;
using Plugin.DeviceInfo;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Oblatix
{
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            App.AdBanner.IsVisible = false;

            MainPageViewModel main = new MainPageViewModel();
            // Joins the three values with underscores, in the order platform, brand, id.
            DeviceInfo.Instance.DeviceId = string.Format("{0}_{1}_{2}", CrossDeviceInfo.Current.Platform, JalroRel.App.Instance.Brand, CrossDeviceInfo.Current.Id);
            BindingContext = main;

            // Returning true from the callback makes Xamarin reschedule it, so polling runs for
            // the page's lifetime.
            Device.StartTimer(TimeSpan.FromSeconds(1f), () =>
            {
                try
                {
                    if (JalroRel.App.Instance.IsActive)
                    {
                        try
                        {
                            if (main.DeviceIsSelected)
                            {
                                // Starts a request only when the view model, the device and the
                                // shared HTTP layer are all idle.
                                if (!main.IsBusy && !main.DeviceSelected.IsBusy && HttpRequests.Instance.IsBusy == false)
                                {
                                    try
                                    {
                                         main.DeviceSelected.getInfo();
                                    }
                                    catch (Exception e1)
                                    {
                                        Logging.Instance.LogError("Status timer", e1);
                                    }
                                }
                            }
                            else if ((!main.IsBusy) && HttpRequests.Instance.IsBusy == false) 
                            {
                                main.RaiseEmptyEvent();
                            }
                        }
                        catch (Exception e2)
                        {
                            Logging.Instance.LogError("Status timer", e2);
                        }
                    }
                }
                catch (Exception e3)
                {
                    // Catching here lets the callback reach its return even if an error escapes
                    // the inner handlers, so the timer keeps repeating.
                    Logging.Instance.LogError("Status timer", e3);
                }
                
                return true; // Repeat
            });
        }

        private void Button_Released(object sender, EventArgs e)
        {
            
        }

        private void Button_Released_1(object sender, EventArgs e)
        {
        }

    }
}
