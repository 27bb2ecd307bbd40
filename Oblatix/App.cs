using Xamarin.Forms;

namespace Oblatix
{
    public class App : Application
    {
        /// <summary>
        /// A plain view standing where the ad banner goes; there is no ad service.
        /// </summary>
        public static View AdBanner { get; } = new ContentView();

        public App()
        {
            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
            JalroRel.App.Instance.OnStart();
        }

        protected override void OnSleep()
        {
            JalroRel.App.Instance.OnSleep();
        }

        protected override void OnResume()
        {
            JalroRel.App.Instance.OnResume();
        }
    }
}
