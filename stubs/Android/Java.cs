// Plain stand-in for the Android API (its Java.IO and Java.Util types) that the head calls; not Android.
using System.Globalization;
using System.IO;
using System.Linq;

namespace Java.IO
{
    /// <summary>
    /// A path on the phone's storage.
    /// </summary>
    public class File
    {
        private readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        public string AbsolutePath => Path.GetFullPath(_path);

        /// <summary>
        /// The names (not paths) of the folder's entries; null when it is no folder.
        /// </summary>
        public string[] List()
        {
            return Directory.Exists(_path)
                ? Directory.GetFileSystemEntries(_path).Select(Path.GetFileName).ToArray()
                : null;
        }

        public bool CanRead()
        {
            return Directory.Exists(_path) || System.IO.File.Exists(_path);
        }
    }
}

namespace Java.Util
{
    /// <summary>
    /// The phone's locale, taken from the process culture and written the Java way (en_US).
    /// </summary>
    public sealed class Locale
    {
        private readonly string _name;

        private Locale(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The phone's language setting: $PHONE_LOCALE (Java style, e.g. en_ES) where set, else the
        /// process culture. The invariant culture (e.g. LANG=C) names no locale; a phone always has
        /// one, so it counts as en_US.
        /// </summary>
        public static Locale Default
        {
            get
            {
                string setting = System.Environment.GetEnvironmentVariable("PHONE_LOCALE");
                if (!string.IsNullOrEmpty(setting))
                {
                    return new Locale(setting);
                }
                string name = CultureInfo.CurrentCulture.Name;
                return new Locale(name.Length == 0 ? "en_US" : name.Replace('-', '_'));
            }
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
