// Replacement of the Rg.Plugins.Popup package, written from its callers.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown above the current page while it is on PopupNavigation's stack; XAML fills it like any ContentPage.
    /// </summary>
    public class PopupPage : ContentPage
    {
    }
}
