// Replacement of the vendor's bit timing calculation library, written from its callers.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// Looks up the classic CAN bit timings for a targeted bit rate.
    /// </summary>
    public class BitrateSeeker
    {
        public BitrateType Mode { get; set; }
        public int TargetedBitsPerSecond { get; set; }
        /// <summary>
        /// Allowed deviation from the targeted bit rate in percent; 0 asks for exact matches.
        /// </summary>
        public double BitrateTolerance { get; set; }
        public FilterOptions FilterBy { get; set; }
        /// <summary>
        /// The clocks searched when FilterBy holds Frequency.
        /// </summary>
        public ClockFrequency[] RequiredFrequencies { get; set; }
        public double MinimumSamplePoint { get; set; } = 0;
        public double MaximumSamplePoint { get; set; } = 100;
        public uint MinimumTimeQuantumCount { get; set; } = 8;
        public uint MaximumTimeQuantumCount { get; set; } = 385;
        public uint SynchronizationJumpWidth { get; set; } = 1;
        /// <summary>
        /// The results of the latest finished lookup.
        /// </summary>
        public List<SingleBitrate> LastResults { get; private set; } = new List<SingleBitrate>();

        public event LookUpFinishedEventHandler OnLookupFinished;

        /// <summary>
        /// Looks up the bit timings off the calling thread, then raises OnLookupFinished.
        /// </summary>
        public Task LookUpAsync()
        {
            return Task.Run(() =>
            {
                TimingRanges ranges = TimingRanges.Of(Mode);
                LastResults = ranges.Search(ranges.Clocks(FilterBy, RequiredFrequencies), TargetedBitsPerSecond, BitrateTolerance, FilterBy,
                    MinimumSamplePoint, MaximumSamplePoint, MinimumTimeQuantumCount, MaximumTimeQuantumCount, SynchronizationJumpWidth);
                OnLookupFinished?.Invoke(this, new LookUpFinishedEventArgs());
            });
        }
    }
}
