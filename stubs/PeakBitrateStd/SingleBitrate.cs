// Replacement of the vendor's bit timing calculation library, written from its callers.
namespace Peak.Can.Bitrate
{
    /// <summary>
    /// One bit timing found by a lookup.
    /// </summary>
    public class SingleBitrate
    {
        public ClockFrequency Frequency { get; set; }
        public uint BRP { get; set; }
        public uint TSEG1 { get; set; }
        public uint TSEG2 { get; set; }
        public uint SJW { get; set; }
        /// <summary>
        /// Time quanta per bit: 1 + TSEG1 + TSEG2.
        /// </summary>
        public uint TimeQuanta { get; set; }
        /// <summary>
        /// Clock cycles per bit: BRP x TimeQuanta.
        /// </summary>
        public uint ClocksPerBit { get; set; }
        /// <summary>
        /// Duration of one time quantum in ns.
        /// </summary>
        public double Tq { get; set; }
        /// <summary>
        /// Duration of one bit in ns.
        /// </summary>
        public double Tbit { get; set; }
        public double BitsPerSecond { get; set; }
        /// <summary>
        /// Sample point in percent of the bit.
        /// </summary>
        public double SamplePoint { get; set; }
        public BitrateType Type { get; set; }
        /// <summary>
        /// The SJA1000 bus timing register pair; set for BTR0BTR1 results only.
        /// </summary>
        public ushort BTR0BTR1 { get; set; }
    }

    /// <summary>
    /// One CAN FD bit timing: a nominal and a data timing on the same clock.
    /// </summary>
    public class SingleBitrateFD
    {
        public ClockFrequency Frequency { get; set; }
        public SingleBitrate Arbitration { get; set; }
        public SingleBitrate Data { get; set; }
    }
}
