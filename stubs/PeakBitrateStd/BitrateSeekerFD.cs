// Replacement of the vendor's bit timing calculation library, written from its callers.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// Looks up the CAN FD bit timings (nominal and data phase) for the targeted bit rates.
    /// </summary>
    public class BitrateSeekerFD
    {
        public int TargetedArbitrationBitsPerSecond { get; set; }
        public int TargetedDataBitsPerSecond { get; set; }
        /// <summary>
        /// Allowed deviation from the targeted nominal bit rate in percent.
        /// </summary>
        public double ArbitrationBitrateTolerance { get; set; }
        /// <summary>
        /// Allowed deviation from the targeted data bit rate in percent.
        /// </summary>
        public double DataBitrateTolerance { get; set; }
        public FilterOptions ArbitrationFilterBy { get; set; }
        public FilterOptions DataFilterBy { get; set; }
        /// <summary>
        /// The clocks searched when a phase's filter holds Frequency.
        /// </summary>
        public ClockFrequency[] TargetedFrequencies { get; set; }
        public double ArbitrationMinimumSamplePoint { get; set; } = 0;
        public double ArbitrationMaximumSamplePoint { get; set; } = 100;
        public double DataMinimumSamplePoint { get; set; } = 0;
        public double DataMaximumSamplePoint { get; set; } = 100;
        public uint ArbitrationMinimumQuantumCount { get; set; } = 8;
        public uint ArbitrationMaximumQuantumCount { get; set; } = 385;
        public uint DataMinimumQuantumCount { get; set; } = 5;
        public uint DataMaximumQuantumCount { get; set; } = 49;
        public uint ArbitrationSynchronizationJumpWidth { get; set; } = 1;
        public uint DataSynchronizationJumpWidth { get; set; } = 1;
        /// <summary>
        /// Keeps only the pairs whose data BRP equals the nominal BRP.
        /// </summary>
        public bool UseArbitrationPrescalerAsDataPrescaler { get; set; }
        /// <summary>
        /// The results of the latest finished lookup.
        /// </summary>
        public List<SingleBitrateFD> LastResults { get; private set; } = new List<SingleBitrateFD>();

        public event LookUpFinishedEventHandler OnLookupFinished;

        /// <summary>
        /// Looks up the bit timing pairs off the calling thread, then raises OnLookupFinished.
        /// </summary>
        public Task LookUpBitratesAsync()
        {
            return Task.Run(() =>
            {
                TimingRanges nominal = TimingRanges.Flexible, data = TimingRanges.FDData;
                List<SingleBitrate> nominals = nominal.Search(nominal.Clocks(ArbitrationFilterBy, TargetedFrequencies),
                    TargetedArbitrationBitsPerSecond, ArbitrationBitrateTolerance, ArbitrationFilterBy, ArbitrationMinimumSamplePoint,
                    ArbitrationMaximumSamplePoint, ArbitrationMinimumQuantumCount, ArbitrationMaximumQuantumCount, ArbitrationSynchronizationJumpWidth);
                ILookup<ClockFrequency, SingleBitrate> datas = data.Search(data.Clocks(DataFilterBy, TargetedFrequencies),
                    TargetedDataBitsPerSecond, DataBitrateTolerance, DataFilterBy, DataMinimumSamplePoint,
                    DataMaximumSamplePoint, DataMinimumQuantumCount, DataMaximumQuantumCount, DataSynchronizationJumpWidth).ToLookup(d => d.Frequency);
                LastResults = (from n in nominals
                               from d in datas[n.Frequency]
                               where !UseArbitrationPrescalerAsDataPrescaler || d.BRP == n.BRP
                               select new SingleBitrateFD { Frequency = n.Frequency, Arbitration = n, Data = d }).ToList();
                OnLookupFinished?.Invoke(this, new LookUpFinishedEventArgs());
            });
        }
    }
}
