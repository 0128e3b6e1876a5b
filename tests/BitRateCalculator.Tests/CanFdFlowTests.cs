/*
 * Walks the CAN FD screens at 80 MHz with the default 500 kbit/s nominal and 2 Mbit/s data rates,
 * and checks the paired results. Calculate carries on from page 4's second part and applies each
 * setter to a page's model before tapping on, so a test first reaches that page with OpenPage4b or
 * by popping back to it. The counts in the comments follow from the TSEG splits each shared BRP
 * allows in the two phases.
 */
using System;
using System.Linq;
using BitRateCalculator.Pages.CANFD;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class CanFdFlowTests
    {
        static T Model<T>() where T : class => SimpleIoc.Default.GetInstance<T>();

        /// <summary>
        /// Goes from page 4's second part through Next and Calculate and waits for the results.
        /// </summary>
        static Page5_CANFD_ViewModel Calculate(Action<Page4_CANFD_ViewModel_2> page4b = null, Action<Page4_CANFD_ViewModel_3> page4c = null)
        {
            page4b?.Invoke(Model<Page4_CANFD_ViewModel_2>());
            Phone.Tap("Next");
            page4c?.Invoke(Model<Page4_CANFD_ViewModel_3>());
            Phone.Tap("Calculate");
            return Model<Page5_CANFD_ViewModel>();
        }

        static void OpenPage4b()
        {
            Phone.Start();
            Phone.Tap("CAN FD");
            // The two Nexts pass page 3 and page 4's first part, leaving page 4's second part on
            // screen.
            Phone.Tap("Next");
            Phone.Tap("Next");
        }

        [Fact]
        public void CanFdAt500kAnd2MOn80MHzPairsEqualPrescalersAndOpensBothPhases()
        {
            OpenPage4b();
            var results = Calculate();

            Assert.IsType<Page5_CANFD_Page>(Phone.CurrentPage);
            // Common BRPs 8, 5, 4, 2, 1: nominal x data splits 18x3 + 30x6 + 38x8 + 78x16 + 128x10.
            Assert.Equal(("3066", 3066), (results.NumberOfMatches, results.Matches.Count));
            Assert.All(results.Matches, m =>
            {
                Assert.Equal(("80", 500000.0, 2000000.0), (m.FrequencyString, m.NominalBitrate, m.DataBitrate));
                Assert.Equal(m.Result.Arbitration.BRP, m.Result.Data.BRP);
            });
            // Only 30 of the 3066 matches are in the list the page shows at first.
            Assert.Equal(30, results.ObservableMatches.Count);

            var first = results.ObservableMatches[0];
            Phone.Descendants(Phone.CurrentPage).OfType<ListView>().Single().NotifyRowTapped(0);
            Phone.Settle();
            Assert.True(first.AreDetailsVisible);
            Assert.Equal(new[] { "Nominal bit rate", "Data bit rate" }, first.Details.Where(r => r.IsDetailsTitleVisible).Select(r => r.DetailsTitle));
            // There are 16 detail rows across both phases, under the two titles checked above.
            Assert.Equal(16, first.Details.Count);
        }

        [Fact]
        public void DataSamplePointAndNominalJumpWidthFilterBothRunsAndPrescalerOffAddsPairs()
        {
            OpenPage4b();
            var results = Calculate(m =>
            {
                m.IsSamplePointChecked = true;
                (m.TxtSamplePointFrom, m.TxtSamplePointTo) = ("70", "80");
            }, m =>
            {
                m.IsNominalSyncronisationJumpWidthChecked = true;
                m.TxtNominalSyncronisationJumpWidth = "4";
            });
            // Nominal splits with TSEG2 >= 4 x data splits at 70-80 %: 15x1 + 27x1 + 35x2 + 75x3 + 125x5.
            Assert.Equal("962", results.NumberOfMatches);

            // Popping twice from the results goes back past page 4's third part to its second,
            // where Calculate starts; the filters set above stay on the models, so the second run
            // keeps them.
            Phone.CurrentPage.Navigation.PopAsync();
            Phone.CurrentPage.Navigation.PopAsync();
            Phone.Settle();
            results = Calculate(m => m.ChbSamePrescaler = false);

            // 296 nominal x 12 data timings.
            Assert.Equal("3552", results.NumberOfMatches);
            // Once the prescalers are no longer paired, nominal BRP 10 (16 quanta) can sit beside
            // any of the 12 data timings, so some matches differ in BRP.
            Assert.Contains(results.Matches, m => m.Result.Data.BRP != m.Result.Arbitration.BRP);
            Assert.All(results.Matches, m =>
            {
                Assert.InRange(m.DataSamplePoint, 70, 80);
                Assert.Equal(4u, m.Result.Arbitration.SJW);
            });
        }

        [Fact]
        public void EmptyDataBitRateOrDataDeviationOf6AlertsAndStays()
        {
            Phone.Start();
            Phone.Tap("CAN FD");
            var page3 = Model<Page3_CANFD_ViewModel>();
            page3.TxtDataBitRate = "";

            Assert.StartsWith("[toast] Alert! ", Phone.Printed(() => Phone.Tap("Next")));
            Assert.IsType<Page3_CANFD_Page>(Phone.CurrentPage);

            page3.IsChbExactDataMatchChecked = true;
            // Nominal and data bit rate, nominal and data deviation.
            Entry dataTolerance = Phone.Descendants(Phone.CurrentPage).OfType<Entry>().Last();
            // The rejected 6 is named in the alert, and both the entry and the model fall back to
            // 0.
            Assert.StartsWith("[toast] Alert! 6", Phone.Printed(() => dataTolerance.Text = "6"));
            Assert.Equal(("0", "0"), (dataTolerance.Text, page3.TxtDataTolerance));
        }
    }
}
