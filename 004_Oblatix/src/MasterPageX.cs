using Xamarin.Forms;

namespace Oblatix
{
    /// <summary>
    /// The page after the splash: a menu and its main page.
    /// </summary>
    public class MasterPageX : FlyoutPage
    {
        public ContentPage MainPage { get; } = new ContentPage { Title = "Oblatix" };

        public MasterPageX()
        {
            Flyout = new ContentPage { Title = "Menu" };
            Detail = MainPage;
        }
    }
}
