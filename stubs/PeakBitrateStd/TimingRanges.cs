// Replacement of the vendor's bit timing calculation library, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// The register ranges of one controller family, and the search for bit timings within them.
    /// </summary>
    internal class TimingRanges
    {
        public static readonly TimingRanges Flexible = new TimingRanges(BitrateType.Flexible, null, 8, 385, 1024, 1, 256, 1, 128);
        public static readonly TimingRanges FDData = new TimingRanges(BitrateType.Flexible, null, 5, 49, 1024, 1, 32, 1, 16);
        public static readonly TimingRanges SJA1000 = new TimingRanges(BitrateType.BTR0BTR1, ClockFrequency.F8MHz, 8, 25, 64, 1, 16, 1, 8);
        public static readonly TimingRanges FlexCAN = new TimingRanges(BitrateType.FlexCAN, ClockFrequency.F24MHz, 8, 25, 256, 2, 16, 2, 8);

        private readonly BitrateType _type;
        private readonly ClockFrequency? _clock;
        private readonly uint _minQuanta, _maxQuanta, _maxBrp, _minTseg1, _maxTseg1, _minTseg2, _maxTseg2;

        private TimingRanges(BitrateType type, ClockFrequency? clock, uint minQuanta, uint maxQuanta, uint maxBrp,
            uint minTseg1, uint maxTseg1, uint minTseg2, uint maxTseg2)
        {
            _type = type;
            _clock = clock;
            _minQuanta = minQuanta;
            _maxQuanta = maxQuanta;
            _maxBrp = maxBrp;
            _minTseg1 = minTseg1;
            _maxTseg1 = maxTseg1;
            _minTseg2 = minTseg2;
            _maxTseg2 = maxTseg2;
        }

        /// <summary>
        /// The ranges of a classic CAN mode.
        /// </summary>
        public static TimingRanges Of(BitrateType mode)
        {
            return mode == BitrateType.BTR0BTR1 ? SJA1000 : mode == BitrateType.FlexCAN ? FlexCAN : Flexible;
        }

        /// <summary>
        /// The clocks to search: the required ones with the Frequency flag, else the family's own clock or all clocks.
        /// </summary>
        public IEnumerable<ClockFrequency> Clocks(FilterOptions filter, ClockFrequency[] required)
        {
            if ((filter & FilterOptions.Frequency) != FilterOptions.None)
            {
                return (required ?? new ClockFrequency[0]).Distinct();
            }
            return _clock.HasValue ? new[] { _clock.Value } : (ClockFrequency[])Enum.GetValues(typeof(ClockFrequency));
        }

        /// <summary>
        /// Every bit timing within the ranges, the tolerance (percent) and the filters, ordered by clock, BRP and TSEG1.
        /// SJW is the requested one with the SynchronizationJumpWidth filter (splits with a smaller TSEG2 give none), else 1.
        /// </summary>
        public List<SingleBitrate> Search(IEnumerable<ClockFrequency> clocks, int target, double tolerance, FilterOptions filter,
            double minSamplePoint, double maxSamplePoint, uint minQuanta, uint maxQuanta, uint sjw)
        {
            var results = new List<SingleBitrate>();
            foreach (ClockFrequency clock in clocks)
            {
                for (uint brp = 1; brp <= _maxBrp; brp++)
                {
                    for (uint n = _minQuanta; n <= _maxQuanta; n++)
                    {
                        double rate = (double)(uint)clock / (brp * n);
                        if (Math.Abs(rate - target) / target * 100 > tolerance
                            || ((filter & FilterOptions.TimeQuantumCount) != FilterOptions.None && (n < minQuanta || n > maxQuanta)))
                        {
                            continue;
                        }
                        for (uint tseg2 = _minTseg2; tseg2 <= _maxTseg2 && tseg2 < n - _minTseg1; tseg2++)
                        {
                            uint tseg1 = n - 1 - tseg2;
                            double samplePoint = (1.0 + tseg1) * 100 / n;
                            uint jump = (filter & FilterOptions.SynchronizationJumpWidth) != FilterOptions.None ? sjw : 1;
                            if (tseg1 > _maxTseg1 || jump > tseg2
                                || ((filter & FilterOptions.SamplePoint) != FilterOptions.None && (samplePoint < minSamplePoint || samplePoint > maxSamplePoint)))
                            {
                                continue;
                            }
                            double tq = brp * 1e9 / (uint)clock;
                            results.Add(new SingleBitrate
                            {
                                Frequency = clock,
                                BRP = brp,
                                TSEG1 = tseg1,
                                TSEG2 = tseg2,
                                SJW = jump,
                                TimeQuanta = n,
                                ClocksPerBit = brp * n,
                                Tq = tq,
                                Tbit = tq * n,
                                BitsPerSecond = rate,
                                SamplePoint = samplePoint,
                                Type = _type,
                                BTR0BTR1 = _type == BitrateType.BTR0BTR1
                                    ? (ushort)((jump - 1) << 14 | (brp - 1) << 8 | (tseg2 - 1) << 4 | (tseg1 - 1)) : (ushort)0
                            });
                        }
                    }
                }
            }
            return results.OrderBy(r => r.Frequency).ThenBy(r => r.BRP).ThenBy(r => r.TSEG1).ToList();
        }
    }
}
