// Replacement of the Rg.Plugins.Popup package, written from its callers.
#if NET
namespace Rg.Plugins.Popup
{
    /// <summary>
    /// Start of the popup package on the Android head.
    /// </summary>
    public static class Popup
    {
        /// <summary>
        /// Nothing to set up: the phone stand-in shows PopupNavigation's stack itself, with no platform renderer.
        /// </summary>
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }
    }
}
#endif
