/*
 * Starts the app on Android. The launcher activity sets the tab and toolbar layouts, initializes
 * the popup plugin and Xamarin.Forms, then loads the shared App. Each time the activity starts, it
 * checks external storage permissions and requests them at run time when needed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content.Res;
using Android;
using Rg.Plugins.Popup;

namespace BitRateCalculator.Droid
{
    /// <summary>
    /// Portrait only; listing ScreenSize and Orientation changes lets the activity handle them
    /// itself instead of being recreated.
    /// </summary>
    [Activity(Label = "Bit Rate Tool", Icon = "@drawable/PeakAppIcon"
        , Theme = "@style/PeakTheme.Splash"
        , MainLauncher = true
        , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation
        , ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the Forms activity uses these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);
            Popup.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runs on every start, so a denied request is asked again the next time the activity
            // starts.
            CheckAppPermissions();
        }

        private void CheckAppPermissions()
        {
            // Run-time permission requests begin at API level 23; earlier versions grant manifest
            // permissions at install time.
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return;
            }
            // If either permission is missing, both are requested together.
            if (PackageManager.CheckPermission(Manifest.Permission.ReadExternalStorage, PackageName)
                != Permission.Granted
                || PackageManager.CheckPermission(Manifest.Permission.WriteExternalStorage, PackageName)
                != Permission.Granted)
            {
                string[] PERMISSIONS = {
                        Manifest.Permission.ReadExternalStorage,
                        Manifest.Permission.WriteExternalStorage
                };

                RequestPermissions(PERMISSIONS, 1);
            }
        }
    }
}
