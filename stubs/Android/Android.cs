// Plain stand-in for the Android API (Android, Android.Media, Android.Runtime, Android.Widget) that
// the head calls; not Android.
using System;
using Android.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Media
{
    public static class MediaScannerConnection
    {
        /// <summary>
        /// There is no media index to refresh; the stand-in prints the files it was given.
        /// </summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, object callback)
        {
            Console.WriteLine("[media scan] " + string.Join(", ", paths));
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The head's Resource ids are final here: no library resources are merged, so nothing is
        /// renumbered.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>
    /// A toast shows as one printed line: [toast] text.
    /// </summary>
    public sealed class Toast
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("[toast] " + _text);
        }
    }
}
