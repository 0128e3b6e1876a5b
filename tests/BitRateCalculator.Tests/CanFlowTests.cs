/*
 * Drives the classic CAN screens from the start page to the results, by default 500 kbit/s at 80
 * MHz. It checks the match counts, the list that grows in steps of 30 rows, details opening for
 * one match at a time, and the alerts on bad input. Calculate calls Phone.Start on each use and
 * applies the given setters to the models of page 3 and of both parts of page 4 before the tap
 * that leaves each page. The counts in the comments are worked from the splits each BRP and quanta
 * count allow.
 */
using System;
using System.Linq;
using BitRateCalculator.Pages;
using BitRateCalculator.Pages.CAN;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class CanFlowTests
    {
        /// <summary>
        /// Page models come from SimpleIoc's default container; setting their properties stands in
        /// for typing into the page.
        /// </summary>
        static T Model<T>() where T : class => SimpleIoc.Default.GetInstance<T>();

        /// <summary>
        /// The results page's model (Phone.Tap waits for its lookup).
        /// </summary>
        internal static Page5_CAN_Config_ViewModel Results() => Model<Page5_CAN_Config_ViewModel>();

        /// <summary>
        /// Starts the app and goes through the CAN pages, each after its model has been set.
        /// </summary>
        static Page5_CAN_Config_ViewModel Calculate(Action<Page3_CAN_Config_ViewModel> page3 = null,
            Action<Page4_CAN_Config_ViewModel> page4 = null, Action<Page4_CAN_Config_ViewModel_2> page4b = null)
        {
            Phone.Start();
            Phone.Tap("CAN");
            page3?.Invoke(Model<Page3_CAN_Config_ViewModel>());
            Phone.Tap("Next");
            page4?.Invoke(Model<Page4_CAN_Config_ViewModel>());
            Phone.Tap("Next");
            page4b?.Invoke(Model<Page4_CAN_Config_ViewModel_2>());
            Phone.Tap("Calculate");
            return Results();
        }

        [Fact]
        public void CanAt500kbitOn80MHzListsEveryMatchAndOpensOneAtATime()
        {
            var results = Calculate();

            Assert.IsType<Page5_CAN_Config_Page>(Phone.CurrentPage);
            // BRP x quanta = 160 for N = 8, 10, 16, 20, 32, 40, 80, 160, each with N - 2 splits (TSEG2 <= 128).
            Assert.Equal("320", results.NumberOfMatches);
            // Ids are numbered from 1 in list order, with no gaps.
            Assert.Equal(Enumerable.Range(1, 320), results.Matches.Select(m => m.Id));
            Assert.All(results.Matches, m => Assert.Equal(("80", "500000"), (m.Frequency, m.Bitrate)));
            Assert.Equal(30, results.ObservableMatches.Count);
            // Passing the 30th row (index 29) as the row coming into view loads the next 30 rows.
            results.AddItemsToACollectionCommand.Execute(new ItemVisibilityEventArgs(results.ObservableMatches.Last(), 29));
            Assert.Equal(60, results.ObservableMatches.Count);

            ListView list = Phone.Descendants(Phone.CurrentPage).OfType<ListView>().Single();
            var (first, second) = (results.ObservableMatches[0], results.ObservableMatches[1]);
            list.NotifyRowTapped(0);
            Phone.Settle();
            Assert.True(first.AreDetailsVisible);
            var d = first.MatchDetails;
            Assert.Equal(new[] { d.BRP, d.TSEG1, d.TSEG2, d.SJW, d.TQ, d.Tbit, d.ClocksPerBit }, first.Details.Select(r => r.LabelValue));
            // Tapping the second row closes the first match's details and opens its own.
            list.NotifyRowTapped(1);
            Phone.Settle();
            Assert.Equal((false, true), (first.AreDetailsVisible, second.AreDetailsVisible));
            // A second tap on the same row closes it and clears the selection.
            list.NotifyRowTapped(1);
            Phone.Settle();
            Assert.False(second.AreDetailsVisible);
            Assert.Null(results.SelectedMatch);
            // Selecting by the string "2" opens the second match again, as the tap did.
            results.SelectMatchItemCommand.Execute("2");
            Phone.Settle();
            Assert.Equal((false, true), (first.AreDetailsVisible, second.AreDetailsVisible));
        }

        [Fact]
        public void SamplePointQuantaAndJumpWidthFiltersNarrowMatches()
        {
            // SJW 2 removes every split with TSEG2 1, so at N 10 the 90 % split (TSEG1 8) drops
            // out and only the 80 % split (TSEG1 7) is left.
            var results = Calculate(page4: m =>
            {
                m.IsSamplePointChecked = true;
                (m.TxtSamplePointFrom, m.TxtSamplePointTo) = ("80", "90");
            }, page4b: m =>
            {
                m.IsTimeQuantaChecked = true;
                (m.TxtTimeQuantaFrom, m.TxtTimeQuantaTo) = ("10", "20");
                m.IsSyncronisationJumpWidthChecked = true;
                m.TxtSyncronisationJumpWidth = "2";
            });

            // N 10: TSEG1 7; N 16: TSEG1 12, 13; N 20: TSEG1 15, 16, 17.
            Assert.Equal("6", results.NumberOfMatches);
            Assert.All(results.Matches, m =>
            {
                Assert.InRange(double.Parse(m.SamplePoint), 80, 90);
                Assert.InRange(int.Parse(m.BitDuration), 10, 20);
                Assert.Equal("2", m.MatchDetails.SJW);
            });
        }

        [Fact]
        public void DeviationOf1PercentAt501kbitKeepsRatesWithinIt()
        {
            // 80 MHz / 501000 is about 159.7 clocks per bit. 158 clocks would be about +1.06 % and
            // 162 about -1.43 %, so only 159 to 161 fit within 1 %.
            var results = Calculate(m =>
            {
                m.TxtBitRate = "501";
                m.IsChbExactMatchChecked = true;
                m.TxtTolerance = "1";
            });

            double[] rates = results.Matches.Select(m => double.Parse(m.Bitrate)).Distinct().ToArray();
            // 80 MHz over 159, 160 and 161 clocks per bit.
            Assert.Equal(3, rates.Length);
            Assert.All(rates, rate => Assert.InRange(Math.Abs(rate - 501000) / 501000 * 100, 0, 1));
        }

        [Fact]
        public void EmptyBitRateOrSamplePointRange90To80AlertsAndStays()
        {
            Phone.Start();
            Phone.Tap("CAN");
            Model<Page3_CAN_Config_ViewModel>().TxtBitRate = "";

            Assert.StartsWith("[toast] Alert! ", Phone.Printed(() => Phone.Tap("Next")));
            Assert.IsType<Page3_CAN_Config_Page>(Phone.CurrentPage);

            Model<Page3_CAN_Config_ViewModel>().TxtBitRate = "500";
            Phone.Tap("Next");
            var page4 = Model<Page4_CAN_Config_ViewModel>();
            page4.IsSamplePointChecked = true;
            (page4.TxtSamplePointFrom, page4.TxtSamplePointTo) = ("90", "80");

            Assert.StartsWith("[toast] Alert! ", Phone.Printed(() => Phone.Tap("Next")));
            Assert.IsType<Page4_CAN_Config_Page>(Phone.CurrentPage);
        }

        [Fact]
        public void SecondCalculationListsTheNewInputsMatches()
        {
            Calculate();
            // Popping once goes from the results back to page 4's second part, whose model keeps
            // its inputs, so Calculate runs again from there.
            Phone.CurrentPage.Navigation.PopAsync();
            Phone.Settle();
            var page4b = Model<Page4_CAN_Config_ViewModel_2>();
            page4b.IsSyncronisationJumpWidthChecked = true;
            page4b.TxtSyncronisationJumpWidth = "2";

            Phone.Tap("Calculate");

            var results = Results();
            // The 8 splits with TSEG2 1 drop out.
            Assert.Equal(("312", 312), (results.NumberOfMatches, results.Matches.Count));
            // Only the displayed rows are checked for SJW 2, not all 312 matches.
            Assert.All(results.ObservableMatches, m => Assert.Equal("2", m.MatchDetails.SJW));
        }
    }
}
