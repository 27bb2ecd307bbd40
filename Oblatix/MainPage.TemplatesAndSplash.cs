/*
 * Provides two list-cell templates and runs a start-up splash when the page appears. Each template
 * wraps one Label bound to an item's Description in a rounded Frame. On first appearance, while
 * MainPageViewModel.CurrentModel is null, LogoA is stretched and lifted step by step, the view
 * model's InitializeModel is awaited, and the app's main page is replaced by a MasterPageX whose
 * inner page fades in. When a model already exists, the animation and initialization are skipped
 * and the swap happens at once.
 */
using JalroRel;
using JalroRel.Model;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Plugin.DeviceInfo;

namespace Oblatix
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Items must expose Description and ButtonBackColor; the text colour comes from each item,
        /// so rows can differ in colour on the same light grey fill.
        /// </summary>
        internal static readonly DataTemplate HighlightedItemTemplate = new DataTemplate(() =>
        {
            var description = new Label();
            description.SetBinding(Label.TextProperty, "Description");
            description.SetBinding(Label.TextColorProperty, "ButtonBackColor");

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            layout.Children.Add(description);

            var frame = new Frame
            {
                CornerRadius = 5f,
                OutlineColor = Color.Transparent,
                BackgroundColor = Color.LightGray,
                Padding = new Thickness(1),
                HasShadow = false,
                Margin = new Thickness(0, 5, 0, 5),
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = layout
            };

            return new ViewCell { View = frame };
        });

        /// <summary>
        /// Smaller text inset 9 units from the left inside a taller, black-outlined frame; only
        /// Description is bound here.
        /// </summary>
        internal static readonly DataTemplate OutlinedItemTemplate = new DataTemplate(() =>
        {
            var description = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Margin = new Thickness(9, 0, 0, 0)
            };
            description.SetBinding(Label.TextProperty, "Description");

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            layout.Children.Add(description);

            var frame = new Frame
            {
                CornerRadius = 5f,
                OutlineColor = Color.Black,
                Padding = new Thickness(1),
                HasShadow = false,
                Margin = new Thickness(0, 5, 0, 5),
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = layout
            };

            return new ViewCell { View = frame };
        });

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (MainPageViewModel.CurrentModel == null)//if viewModel is null then we start fresh
            {
                // The splash colour is set before the short delay so it shows for the whole
                // animation.
                BackgroundColor = Color.FromHex("#00006C");
                await Task.Delay(150);
                // Both loops size LogoA from this starting height. If it were 0, the first loop
                // grows the height from 0 to 250 in 251 steps. The second starts again at 0 and
                // grows to 520. Each step reads the current Bounds.Y, so it also lifts the logo 5
                // units, 2605 over 521 steps.
                var original = HeightRequest;
                for (int i = 0; i < 4000; i++)
                {
                    if (original + i > 250)
                        break;

                    await Task.Delay(1);
                    await LogoA.LayoutTo(new Rectangle(LogoA.Bounds.X, LogoA.Bounds.Y, LogoA.Bounds.Width, original + i));
                }

                for (int i = 0; i < 4000; i++)
                {
                    if (original + i > 520)
                        break;

                    await Task.Delay(1);
                    await LogoA.LayoutTo(new Rectangle(LogoA.Bounds.X, LogoA.Bounds.Y - 5, LogoA.Bounds.Width, original + i));
                }

                await Task.Delay(1000);

                // The page swap waits for InitializeModel, so the splash stays up for however long
                // loading takes.
                await ((MainPageViewModel)BindingContext).InitializeModel();

                // Opacity is set to 0 right after the swap so the inner page starts invisible.
                // FadeTo is not awaited, so OnAppearing returns while the 500 ms fade runs.
                App.Current.MainPage = new MasterPageX();

                //for fading
                ((MasterPageX)App.Current.MainPage).MainPage.Opacity = 0;

                ((MasterPageX)App.Current.MainPage).MainPage.FadeTo(1, 500);
            }
            else // we restart View with cached or api's stored data to achieve time efficient views
            {
                // Same swap and fade as above; the background is reset to white afterwards.
                App.Current.MainPage = new MasterPageX();
                ((MasterPageX)App.Current.MainPage).MainPage.Opacity = 0;
                ((MasterPageX)App.Current.MainPage).MainPage.FadeTo(1, 500);
                BackgroundColor = Color.White;
            }
        }

    }
}
