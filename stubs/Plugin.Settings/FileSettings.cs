// Replacement of the Xam.Plugins.Settings package, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Settings kept in the file that PHONE_SETTINGS names (default phone-storage/settings.txt under
    /// the working folder), one key=value per line with backslash, CR and LF escaped. Each get reads
    /// the file and each change writes it, so another process sees the values.
    /// </summary>
    internal sealed class FileSettings : ISettings
    {
        private static readonly object _gate = new object();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            string text = GetValueOrDefault(key, (string)null);
            return text == null ? defaultValue : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Stores the value; null removes the key, so its default is read again.
        /// </summary>
        public void AddOrUpdateValue(string key, string value)
        {
            lock (_gate)
            {
                Dictionary<string, string> values = Read();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                string path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(pair => Escape(pair.Key) + "=" + Escape(pair.Value)));
            }
        }

        public void AddOrUpdateValue(string key, DateTime value)
        {
            AddOrUpdateValue(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PHONE_SETTINGS");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine("phone-storage", "settings.txt") : path);
            }
        }

        /// <summary>
        /// The stub keeps values in a plain text file and reads the whole file on every lookup. The
        /// plugin on Android keeps them in the app's SharedPreferences instead.
        /// </summary>
        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            lock (_gate)
            {
                string path = FilePath;
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int split = line.IndexOf('=');
                        values[Unescape(line.Substring(0, split))] = Unescape(line.Substring(split + 1));
                    }
                }
            }
            return values;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    c = c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
