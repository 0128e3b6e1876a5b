/*
 * Drives the app from its start screen and checks which page each tap leads to. The theory opens
 * each of the four calculator entries and expects its first page to show default inputs; the fact
 * taps the title bar's logo twice and expects a single info page.
 */
using System;
using System.Linq;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Pages.FlexCAN;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Pages.SJA;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class AppStartTests
    {
        [Theory]
        [InlineData("CAN", typeof(Page3_CAN_Config_Page))]
        [InlineData("CAN FD", typeof(Page3_CANFD_Page))]
        [InlineData("FlexCAN", typeof(Page3_FlexCAN_Page))]
        [InlineData("SJA1000", typeof(Page3_SJA1000_Page))]
        public void StartScreenOpensCalculatorWithDefaults(string entry, Type firstPage)
        {
            Phone.Start();
            Assert.IsType<MainPage>(Phone.CurrentPage);

            Phone.Tap(entry);

            Assert.IsType(firstPage, Phone.CurrentPage);
            var entries = Phone.Descendants(Phone.CurrentPage).OfType<Entry>().Select(e => e.Text).ToList();
            // 500 matches the 500 kbit/s default bit rate; Contains only asks that some entry
            // shows each value.
            Assert.Contains("500", entries);
            Assert.Contains("0", entries);
        }

        [Fact]
        public void LogoOpensInfoPageOnce()
        {
            Phone.Start();
            View titleBar = NavigationPage.GetTitleView(Phone.CurrentPage);
            // The logo is taken to be the last image in the title bar.
            Image logo = Phone.Descendants(titleBar).OfType<Image>().Last();

            logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(logo);
            Phone.Settle();
            logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(logo);
            Phone.Settle();

            Assert.IsType<PEAK_Info_View>(Phone.CurrentPage);
            // A stack of two, the start page plus one info page, shows that the second tap pushed
            // no second info page.
            Assert.Equal(2, Phone.CurrentPage.Navigation.NavigationStack.Count);
        }
    }
}
