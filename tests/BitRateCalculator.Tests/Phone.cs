using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BitRateCalculator.Tests
{
    /// <summary>
    /// Starts the app the way the phone does (the head's launcher activity, OnCreate then OnStart)
    /// on a fresh storage folder, and plays the main thread for the tests.
    /// </summary>
    internal static class Phone
    {
        /// <summary>
        /// The phone's storage of the last start.
        /// </summary>
        public static string Storage { get; private set; }

        /// <summary>
        /// Starts the app as a new process would: fresh view models, and a new storage folder unless
        /// one is given (a restart keeps it). The feed points at a closed port unless a test says.
        /// </summary>
        public static void Start(string storage = null, string feedUrl = "http://127.0.0.1:9/none.xml")
        {
            Storage = storage ?? Directory.CreateTempSubdirectory("phone").FullName;
            System.Environment.SetEnvironmentVariable("PHONE_STORAGE", Storage);
            System.Environment.SetEnvironmentVariable("PHONE_SETTINGS", Path.Combine(Storage, "settings.txt"));
            System.Environment.SetEnvironmentVariable("FEED_URL", feedUrl);
            SimpleIoc.Default.Reset();
            while (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            Type launcher = typeof(BitRateCalculator.Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(launcher);
            typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            typeof(Activity).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, null);
            Settle();
        }

        /// <summary>
        /// Runs the work posted to the main thread until none comes for a while and the shown page
        /// is not loading results (a lookup posts its results when it finishes), at most a minute.
        /// </summary>
        public static void Settle(int idleMilliseconds = 300)
        {
            DateTime end = DateTime.UtcNow.AddMinutes(1);
            do
            {
                Looper.MainLooper.RunPending();
            }
            while ((Looper.MainLooper.WaitForWork(idleMilliseconds) || IsLoading()) && DateTime.UtcNow < end);
        }

        private static bool IsLoading()
        {
            object model = CurrentPage.BindingContext;
            return model?.GetType().GetProperty("IsLoadingResults")?.GetValue(model) is true;
        }

        /// <summary>
        /// What the app prints (its toasts, the addresses it opens) while the action runs.
        /// </summary>
        public static string Printed(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
                Settle();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static Page CurrentPage => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Taps the first button whose text is the given one on the current page (or a given view).
        /// </summary>
        public static void Tap(string text, Element root = null)
        {
            Button button = Descendants(root ?? CurrentPage).OfType<Button>().First(b => b.Text == text);
            ((IButtonController)button).SendClicked();
            Settle();
        }

        /// <summary>
        /// The page's elements in tree order.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Element> Descendants(Element root)
        {
            yield return root;
            foreach (Element child in ((IElementController)root).LogicalChildren.SelectMany(Descendants))
            {
                yield return child;
            }
        }
    }
}
