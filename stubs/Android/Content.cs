// Plain stand-in for the Android API (Android.Content, .PM and .Res) that the head calls; not Android.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    /// <summary>
    /// The app's context: its package, as the manifest names it.
    /// </summary>
    public class Context
    {
        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => AndroidManifest.Package;
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// Knows the one installed app, from its AndroidManifest.xml.
    /// </summary>
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != AndroidManifest.Package)
            {
                throw new ArgumentException("Package not installed: " + packageName);
            }
            return new PackageInfo { VersionName = AndroidManifest.VersionName };
        }

        /// <summary>
        /// A permission the manifest asks for counts as granted.
        /// </summary>
        public Permission CheckPermission(string permName, string packageName)
        {
            return packageName == AndroidManifest.Package && AndroidManifest.Permissions.Contains(permName)
                ? Permission.Granted
                : Permission.Denied;
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The head's AndroidManifest.xml, which its build copies beside the program.
    /// </summary>
    internal static class AndroidManifest
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";

        private static readonly Lazy<XElement> Root = new Lazy<XElement>(
            () => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root);

        public static string Package => (string)Root.Value.Attribute("package");

        public static string VersionName => (string)Root.Value.Attribute(Ns + "versionName");

        public static string[] Permissions => Root.Value.Elements("uses-permission")
            .Select(e => (string)e.Attribute(Ns + "name")).ToArray();
    }
}
