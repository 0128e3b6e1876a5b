/*
 * Runs the SJA1000 and FlexCAN flows from the start screen to their results and checks the
 * matches. The checks cover frequency and bit rate, the BTR0/BTR1 register text against BRP,
 * segments and jump width, the FlexCAN segment ranges, the refusal of a jump width of 5, and how a
 * FlexCAN bit rate entry is scaled.
 */
using System.Linq;
using BitRateCalculator.Pages;
using BitRateCalculator.Pages.SJA;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class SjaFlexCanTests
    {
        /// <summary>
        /// Goes from the start screen through a flow's two pages to its results.
        /// </summary>
        static Page5_CAN_Config_ViewModel Calculate(string flow)
        {
            // Keeps the flow's default bit rate; the tests below expect 500000 bit/s in the
            // results.
            Phone.Tap(flow);
            Phone.Tap("Next");
            Phone.Tap("Calculate");
            return CanFlowTests.Results();
        }

        [Fact]
        public void Sja1000At500kbitGivesMatchesAt8MHzWithTheirRegisterPair()
        {
            Phone.Start();
            var results = Calculate("SJA1000");

            Assert.NotEmpty(results.Matches);
            Assert.All(results.Matches, m => Assert.Equal(("8", "500000"), (m.Frequency, m.Bitrate)));
            // Single also requires that exactly one match has BRP 1, TSEG1 13 and TSEG2 2.
            var match = results.Matches.Single(m => (m.MatchDetails.BRP, m.MatchDetails.TSEG1, m.MatchDetails.TSEG2) == ("1", "13", "2"));
            results.SelectedMatch = match;
            Assert.Equal("001Ch", match.Details.Single(r => r.LabelText == "BTR0/BTR1:").LabelValue);
        }

        [Fact]
        public void Sja1000RegisterPairAgreesWithBrpSegmentsAndJumpWidth()
        {
            Phone.Start();
            Phone.Tap("SJA1000");
            SimpleIoc.Default.GetInstance<Page3_SJA1000_ViewModel>().TxtBitRate = "125";
            Phone.Tap("Next");
            var page4 = (Page4_SJA1000_ViewModel)Phone.CurrentPage.BindingContext;
            // The switch is turned on before the jump width is set, so the entered width of 3 is
            // the one used.
            page4.IsSyncronisationJumpWidthChecked = true;
            page4.TxtSyncronisationJumpWidth = "3";
            Phone.Tap("Calculate");

            var matches = CanFlowTests.Results().Matches;
            // This guarantees at least one match, since the check over all matches below would
            // also pass on an empty list.
            Assert.Contains(matches, m => m.MatchDetails.BRP == "8");
            Assert.All(matches, m =>
            {
                int[] r = new[] { m.MatchDetails.SJW, m.MatchDetails.BRP, m.MatchDetails.TSEG2, m.MatchDetails.TSEG1 }.Select(int.Parse).ToArray();
                // The register text packs SJW-1 at bit 14, BRP-1 at bit 8, TSEG2-1 at bit 4 and
                // TSEG1-1 in the low bits, as four hex digits plus "h". For example, SJW 1, BRP 1,
                // TSEG2 2 and TSEG1 13 give 0x001C, or "001Ch", the value the first test expects.
                Assert.Equal(((r[0] - 1) << 14 | (r[1] - 1) << 8 | (r[2] - 1) << 4 | (r[3] - 1)).ToString("X4") + "h", m.MatchDetails.BTR0BTR1);
            });
        }

        [Fact]
        public void FlexCanAt500kbitGivesMatchesAt24MHzWithinItsRanges()
        {
            Phone.Start();
            var results = Calculate("FlexCAN");

            Assert.NotEmpty(results.Matches);
            Assert.All(results.Matches, m =>
            {
                Assert.Equal(("24", "500000"), (m.Frequency, m.Bitrate));
                Assert.InRange(int.Parse(m.MatchDetails.TSEG1), 2, 16);
                Assert.InRange(int.Parse(m.MatchDetails.TSEG2), 2, 8);
                Assert.InRange(int.Parse(m.MatchDetails.SJW), 1, 4);
            });
            results.SelectedMatch = results.Matches[0];
            // FlexCAN details have seven rows and no BTR0/BTR1 row, unlike the SJA1000 details.
            Assert.Equal(7, results.Matches[0].Details.Count);
            Assert.DoesNotContain(results.Matches[0].Details, r => r.LabelText == "BTR0/BTR1:");
        }

        [Theory]
        [InlineData("SJA1000")]
        [InlineData("FlexCAN")]
        public void JumpWidthOf5IsRefusedWithAnAlert(string flow)
        {
            Phone.Start();
            Phone.Tap(flow);
            Phone.Tap("Next");
            // The last switch on the page enables the jump width, and the entry still showing "4"
            // is that jump width field.
            Phone.Descendants(Phone.CurrentPage).OfType<Switch>().Last().IsToggled = true;
            Entry jumpWidth = Phone.Descendants(Phone.CurrentPage).OfType<Entry>().Single(e => e.Text == "4");

            // Typing 5 prints an alert toast. The next assertions show that both the entry and its
            // view model property go back to 4.
            Assert.StartsWith("[toast] Alert! 5", Phone.Printed(() => jumpWidth.Text = "5"));
            Assert.Equal("4", jumpWidth.Text);
            object model = Phone.CurrentPage.BindingContext;
            Assert.Equal("4", model.GetType().GetProperty("TxtSyncronisationJumpWidth").GetValue(model));
        }

        [Fact]
        public void FlexCanBitRateFollowsTheUnitBesideIt()
        {
            Phone.Start();
            // The unit is changed on the SJA1000 page model only, before the FlexCAN page opens.
            SimpleIoc.Default.GetInstance<Page3_SJA1000_ViewModel>().CbbUnit = "bit/s";
            Phone.Tap("FlexCAN");
            Entry bitRate = Phone.Descendants(Phone.CurrentPage).OfType<Entry>().First(e => e.Text == "500");

            // Using ToString writes the decimal separator of the current culture, so the entry can
            // parse the value.
            bitRate.Text = 62.5.ToString();

            Assert.Equal(62.5.ToString(), bitRate.Text);
            Phone.Tap("Next");
            Phone.Tap("Calculate");
            var matches = CanFlowTests.Results().Matches;
            Assert.NotEmpty(matches);
            // An entry of 62.5 yields 62500 bit/s, which is 62.5 × 1000, so the entry is not read
            // in the bit/s unit set on the SJA1000 model.
            Assert.All(matches, m => Assert.Equal("62500", m.Bitrate));
        }
    }
}
