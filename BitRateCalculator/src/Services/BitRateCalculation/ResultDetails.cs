using System.Collections.Generic;
using System.Globalization;
using Peak.Can.Bitrate;

namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// One row of an opened result cell: a label and its value.
    /// </summary>
    public class ResultDetailRow
    {
        public string LabelText { get; set; }
        public string LabelValue { get; set; }
        /// <summary>
        /// Title over the rows that follow (a CAN FD phase), shown where IsDetailsTitleVisible.
        /// </summary>
        public string DetailsTitle { get; set; }
        public bool IsDetailsTitleVisible { get; set; }
    }

    /// <summary>
    /// Fills the rows that an opened result cell shows.
    /// </summary>
    public static class ResultDetails
    {
        /// <summary>
        /// Replaces the match's rows with its register values. The BTR0/BTR1 row is added only
        /// where IsVisibleBitrate is set.
        /// </summary>
        public static void PopulateCanDetails(CANMatch match)
        {
            MatchDetails details = match.MatchDetails;
            match.Details.Clear();
            AddRow(match.Details, Properties.Resources.Bit_Rate_Prescaler_Unit_Label_Text, details.BRP);
            AddRow(match.Details, Properties.Resources.Time_Segment_1_Unit_Label_Text, details.TSEG1);
            AddRow(match.Details, Properties.Resources.Time_Segment_2_Unit_Label_Text, details.TSEG2);
            AddRow(match.Details, Properties.Resources.Sync_Jump_Width_Unit_Label_Text, details.SJW);
            AddRow(match.Details, Properties.Resources.Quantum_Duration_Unit_Label_Text, details.TQ);
            AddRow(match.Details, Properties.Resources.Bit_Duration_Unit_Label_Text, details.Tbit);
            AddRow(match.Details, Properties.Resources.Clocks_Per_Bit_Label_Text, details.ClocksPerBit);
            if (details.IsVisibleBitrate)
            {
                AddRow(match.Details, Properties.Resources.BTR0_BTR1_Label_Text, details.BTR0BTR1);
            }
        }

        /// <summary>
        /// Replaces the match's rows with a title row and the register values of each phase,
        /// nominal first.
        /// </summary>
        public static void PopulateCanFdDetails(CANFDMatch match)
        {
            match.Details.Clear();
            AddPhaseRows(match.Details, Properties.Resources.Details_Nominal_Bit_Rate, match.Result.Arbitration);
            AddPhaseRows(match.Details, Properties.Resources.Details_Data_Bit_Rate, match.Result.Data);
        }

        private static void AddPhaseRows(ICollection<ResultDetailRow> rows, string title, SingleBitrate phase)
        {
            // Values use the device UI culture, as the classic CAN details do.
            CultureInfo ci = CultureInfo.CurrentUICulture;
            rows.Add(new ResultDetailRow { DetailsTitle = title, IsDetailsTitleVisible = true });
            AddRow(rows, Properties.Resources.Bit_Rate_Prescaler_Unit_Label_Text, phase.BRP.ToString(ci));
            AddRow(rows, Properties.Resources.Time_Segment_1_Unit_Label_Text, phase.TSEG1.ToString(ci));
            AddRow(rows, Properties.Resources.Time_Segment_2_Unit_Label_Text, phase.TSEG2.ToString(ci));
            AddRow(rows, Properties.Resources.Sync_Jump_Width_Unit_Label_Text, phase.SJW.ToString(ci));
            AddRow(rows, Properties.Resources.Quantum_Duration_Unit_Label_Text, phase.Tq.ToString(ci));
            AddRow(rows, Properties.Resources.Bit_Duration_Unit_Label_Text, phase.Tbit.ToString(ci));
            AddRow(rows, Properties.Resources.Clocks_Per_Bit_Label_Text, phase.ClocksPerBit.ToString(ci));
        }

        private static void AddRow(ICollection<ResultDetailRow> rows, string labelText, string labelValue)
        {
            rows.Add(new ResultDetailRow { LabelText = labelText, LabelValue = labelValue });
        }
    }
}
