using BitRateCalculator.Helpers.Alerts;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// Alerts, the results page's load flag and the controllers' limits, shared by all pages.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Set when a results page is built; a results model fetched while set looks up the
        /// latest inputs' matches again.
        /// </summary>
        public static bool LoadData = true;

        // Classic CAN and CAN FD nominal phase
        public const double Arbitration_MinimumTimeQuanta = 8;
        public const double Arbitration_MaximumTimeQuanta = 385;
        public const double Arbitration_MinimumSyncronisationJumpWidth = 1;
        public const double Arbitration_MaximumSyncronisationJumpWidth = 128;

        // CAN FD data phase
        public const double Data_MinimumTimeQuanta = 5;
        public const double Data_MaximumTimeQuanta = 49;
        public const double Data_MinimumSyncronisationJumpWidth = 1;
        public const double Data_MaximumSyncronisationJumpWidth = 16;

        // SJA1000 (BTR0BTR1)
        public const double SJA1000_MinimumTimeQuanta = 8;
        public const double SJA1000_MaximumTimeQuanta = 25;
        public const double SJA1000_MinimumSyncronisationJumpWidth = 1;
        public const double SJA1000_MaximumSyncronisationJumpWidth = 4;

        // FlexCAN
        public const double FlexCAN_MinimumTimeQuanta = 8;
        public const double FlexCAN_MaximumTimeQuanta = 25;
        public const double FlexCAN_MinimumSyncronisationJumpWidth = 1;
        public const double FlexCAN_MaximumSyncronisationJumpWidth = 4;

        public static void LongAlert(string message)
        {
            DependencyService.Get<IAlertMessage>().LongAlert(message);
        }

        public static void ShortAlert(string message)
        {
            DependencyService.Get<IAlertMessage>().ShortAlert(message);
        }
    }
}
