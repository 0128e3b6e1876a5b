using System.Linq;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Pages.MISC;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void StartScreenOpensCalculatorWithDefaults()
        {
            Phone.Start();
            Assert.IsType<MainPage>(Phone.CurrentPage);

            Phone.Tap("CAN");

            var page = Assert.IsType<Page3_CAN_Config_Page>(Phone.CurrentPage);
            var entries = Phone.Descendants(page).OfType<Entry>().Select(e => e.Text).ToList();
            Assert.Contains("500", entries);
            Assert.Contains("0", entries);
        }

        [Fact]
        public void LogoOpensInfoPageOnce()
        {
            Phone.Start();
            View titleBar = NavigationPage.GetTitleView(Phone.CurrentPage);
            Image logo = Phone.Descendants(titleBar).OfType<Image>().Last();

            logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(logo);
            Phone.Settle();
            logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(logo);
            Phone.Settle();

            Assert.IsType<PEAK_Info_View>(Phone.CurrentPage);
            Assert.Equal(2, Phone.CurrentPage.Navigation.NavigationStack.Count);
        }
    }
}
