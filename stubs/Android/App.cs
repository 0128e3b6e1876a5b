// Plain stand-in for the Android API (Android.App) that the head calls; not Android.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// The running application; its context is the one the platform services use.
    /// </summary>
    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    /// <summary>
    /// Marks an activity; the phone stand-in starts the one with MainLauncher = true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>
    /// A screen of the app. The phone stand-in calls OnCreate and OnStart as Android does.
    /// </summary>
    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Android asks the user; the stand-in has no one to ask and only prints the request.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Console.WriteLine("[permissions] requested (" + requestCode + "): " + string.Join(", ", permissions));
        }
    }
}
