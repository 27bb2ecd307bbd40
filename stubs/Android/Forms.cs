// Stand-in for the Xamarin.Forms Android layer. Forms.Init hands Xamarin.Forms what a platform hands
// it: the main thread (the SynchronizationContext that the host runs the activity on), timers, and a
// ticker. There is no display, so animations finish at once. The activity's start, stop and resume
// send the app's start, sleep and resume; a page that becomes the app's MainPage is shown: it gets
// its appearing, the page before it its disappearing, and PageShown tells the host.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices(SynchronizationContext.Current);
            Device.Info = new Screen();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        private class PlatformServices : IPlatformServices
        {
            private readonly SynchronizationContext main;

            public PlatformServices(SynchronizationContext main)
            {
                this.main = main;
            }

            public bool IsInvokeRequired => SynchronizationContext.Current != main;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// This is always Light here; the Android layer reports Dark while the system's night
            /// mode is on.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);

            /// <summary>Calls back on the main thread after each interval until it returns false.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                main.Post(async _ =>
                {
                    do await Task.Delay(interval);
                    while (callback());
                }, null);
            }

            public Ticker CreateTicker() => new NoDisplayTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// These throw here, where the Android layer computes the hashes, fetches the stream,
            /// opens isolated storage, opens the URI and closes the app.
            /// </summary>
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            /// <summary>
            /// Every view measures as zero here; the Android layer measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }

        /// <summary>A phone's screen, upright; nothing is drawn on it.</summary>
        private class Screen : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        private class NoDisplayTicker : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application application;
        private Page shown;
        private bool started;
        private bool stopped;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>Raised each time a page is shown.</summary>
        public event EventHandler<Page> PageShown;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show();
            };
            Show();
        }

        private void Show()
        {
            Page page = application.MainPage;
            shown?.SendDisappearing();
            shown = page;
            PageShown?.Invoke(this, page);
            page.SendAppearing();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
                application.SendStart();
            started = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (stopped)
                application.SendResume();
            stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application.SendSleep();
        }
    }
}
