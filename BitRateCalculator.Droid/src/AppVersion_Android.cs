/*
 * Supplies version strings for display: the installed package's version name and the version of a
 * library assembly loaded by name at run time. Both are reached through the Xamarin.Forms
 * dependency service.
 */
using System.Linq;
using System.Reflection;
using Android.App;
using Application = Android.App.Application;
using BitRateCalculator.Droid;
using BitRateCalculator.Services.Dependency;

[assembly: Xamarin.Forms.Dependency(typeof(AppVersion_Android))]

namespace BitRateCalculator.Droid
{
    public class AppVersion_Android : IAppVersionNumber
    {
        public string GetVersionNumber()
        {
            Android.Content.Context ctx = Application.Context;
            // Flag 0 asks for no extra package details; only the version name is read.
            return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
        }

        public string GetBitrateStdVersion()
        {
            try
            {
                //loaded by its assembly name (not the dll's file name), so no dll reference is needed
                Assembly lib = Assembly.Load("PeakBitrateStd");
                string version = lib.GetName().Version.ToString();
                return new string(version.Reverse().Skip(4).Reverse().ToArray());
            }
            catch
            {
                // Any failure, such as the assembly not being found, gives this placeholder
                // instead of an exception.
                return "???";
            }
        }
    }
}
