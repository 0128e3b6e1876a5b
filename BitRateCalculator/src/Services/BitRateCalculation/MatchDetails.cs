namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// The register values of one classic CAN match, as text for its opened cell.
    /// </summary>
    public class MatchDetails
    {
        public string BRP { get; set; }
        public string ClocksPerBit { get; set; }
        public string SJW { get; set; }
        public string TSEG1 { get; set; }
        public string TSEG2 { get; set; }
        public string TQ { get; set; }
        public string Tbit { get; set; }
        public string BTR0BTR1 { get; set; }
        /// <summary>
        /// True where the match has a BTR0/BTR1 register pair to show.
        /// </summary>
        public bool IsVisibleBitrate { get; set; }
    }
}
