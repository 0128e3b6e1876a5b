// Plain stand-in for the Forms Android platform (Xamarin.Forms.Forms and FormsAppCompatActivity)
// that the head calls; not Android. Forms runs without renderers: the phone stand-in shows the pages.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Gives Forms its platform services and the system resources that Application needs.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// Main-thread work goes to Looper.MainLooper.
        /// </summary>
        private sealed class PlatformServices : IPlatformServices
        {
            /// <summary>
            /// Always false in this stub, unlike Forms on Android, which compares the current
            /// looper with the main one.
            /// </summary>
            public bool IsInvokeRequired => false;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, where Forms on Android reads the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new LooperTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            /// <summary>
            /// The sizes, in device-independent units, of Android's text appearances.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            /// <summary>
            /// Throws here, where Forms on Android downloads the stream over HTTP.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                throw new NotSupportedException("The app loads no images from addresses.");
            }

            /// <summary>
            /// Throws, where Forms on Android returns isolated storage for the app.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                throw new NotSupportedException("No isolated storage on the phone stand-in.");
            }

            /// <summary>
            /// Only prints the address, where Forms on Android starts a view intent for it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("[open] " + uri);
            }

            /// <summary>
            /// Runs the callback on the main looper each interval until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (timer != null && !callback())
                    {
                        timer.Dispose();
                        timer = null;
                    }
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
                System.Environment.Exit(0);
            }

            /// <summary>
            /// Returns an empty size request, unlike Forms on Android, which measures the native
            /// view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest();
            }
        }

        /// <summary>
        /// Animation frames: about 60 a second, run on the main looper.
        /// </summary>
        private sealed class LooperTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The Forms activity: holds the loaded Application and starts it.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application _application;

        public int TabLayoutResource { get; set; }

        public int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
        }

        /// <summary>
        /// Starts the loaded application (its OnStart).
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            _application?.SendStart();
        }
    }
}
