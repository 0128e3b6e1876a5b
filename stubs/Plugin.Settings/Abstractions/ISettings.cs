// Replacement of the Xam.Plugins.Settings package, written from its callers.
using System;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// The app's stored values, by key.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        void AddOrUpdateValue(string key, string value);

        void AddOrUpdateValue(string key, DateTime value);
    }
}
