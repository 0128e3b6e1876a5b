using System.Globalization;
using BitRateCalculator.Helpers.Localization;
using Xamarin.Forms;
using AppResources = BitRateCalculator.Properties.Resources;
using Shared = BitRateCalculator.Resources.Shared;

namespace BitRateCalculator
{
    /// <summary>
    /// The Forms application: shared resources, the "Locator" and the start screen.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            Instance = this;

            // The strings TranslateExtension reads follow the phone's culture.
            CultureInfo ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            AppResources.Culture = ci;
            DependencyService.Get<ILocalize>().SetLocale(ci);

            // The locator must be in place before any page binds to it.
            Resources.MergedDictionaries.Add(new Shared.ControlStyles());
            Resources.MergedDictionaries.Add(new Shared.Converters());
            Resources.MergedDictionaries.Add(new Shared.ControlTemplates());
            Resources.Add("Locator", new ViewModelLocator());

            MainPageInstance = new MainPage();
            MainPage = new NavigationPage(MainPageInstance);
        }

        /// <summary>
        /// The running app.
        /// </summary>
        public static App Instance { get; private set; }

        /// <summary>
        /// The start screen, the root of the navigation.
        /// </summary>
        public MainPage MainPageInstance { get; private set; }
    }
}
