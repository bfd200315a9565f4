// Stand-in for Xamarin.Forms' Android platform: Forms.Init installs platform services for this
// machine, and FormsAppCompatActivity hands the application to the text host.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new HostPlatformServices(MainLoop.Current);
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(new HostTicker());
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
        }
    }

    class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>No frames are drawn here, so every animation jumps to its end.</summary>
    class HostTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class HostPlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public HostPlatformServices(MainLoop loop) => this.loop = loop;

        public bool IsInvokeRequired => !loop.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// This always fails with NotSupportedException, whereas Xamarin.Forms on Android downloads
        /// the stream.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromException<Stream>(new NotSupportedException("no network"));
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// This prints the address instead of opening it in another app, as Android would.
        /// </summary>
        public void OpenUriAction(Uri uri) => Launcher.Print("OPEN " + uri);
        public void QuitApplication() => Launcher.Print("QUIT");
        /// <summary>
        /// Every view measures 40 by 20 whatever its content or constraints, whereas Android
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.PostAfter(interval, () =>
            {
                if (callback())
                    StartTimer(interval, callback);
            });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application) => Launcher.Current.Show(application);
    }
}
