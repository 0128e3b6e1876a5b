// Replacement of the Xam.Plugins.Settings package, written from its callers.
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Entry point of the settings, supported everywhere since they live in a plain file.
    /// </summary>
    public static class CrossSettings
    {
        public static bool IsSupported => true;

        public static ISettings Current { get; } = new FileSettings();
    }
}
