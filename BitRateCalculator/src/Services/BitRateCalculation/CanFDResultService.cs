/*
 * Builds three texts from the BitrateSeekerFD it is given: a semicolon-separated table of inputs
 * and matches, a file name, and a mail body. Each method reads the seeker's targets, filters and
 * LastResults when it is called, and nothing is cached, so the output reflects the seeker's state
 * at that moment. GetFilterText is internal and static so the classic CAN service can word its
 * filters the same way.
 */
using System.Collections.Generic;
using System.Linq;
using Peak.Can.Bitrate;
using static System.FormattableString;

namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// Turns the inputs and the latest results of the CAN FD seeker into the text that is saved,
    /// named and sent.
    /// </summary>
    public class CanFDResultService
    {
        /// <summary>
        /// Held by reference and read again by every Get method, so later changes to the seeker
        /// show up in the next text.
        /// </summary>
        private readonly BitrateSeekerFD _seeker;

        public CanFDResultService(BitrateSeekerFD seeker)
        {
            _seeker = seeker;
        }

        /// <summary>
        /// The inputs as Key;Value lines, an empty line, then a header and one row per match in
        /// the order of LastResults. Numbers are written in the invariant culture.
        /// </summary>
        public string GetResult()
        {
            // Filter flags are written as the enum's integer value, so a combination of flags fits
            // in one field. A null TargetedFrequencies gives an empty "Frequencies;" value instead
            // of throwing.
            var lines = new List<string>
            {
                "Calculation;CANFD",
                Invariant($"NominalBitRate;{_seeker.TargetedArbitrationBitsPerSecond}"),
                Invariant($"DataBitRate;{_seeker.TargetedDataBitsPerSecond}"),
                Invariant($"NominalTolerance;{_seeker.ArbitrationBitrateTolerance}"),
                Invariant($"DataTolerance;{_seeker.DataBitrateTolerance}"),
                Invariant($"NominalFilterBy;{(int)_seeker.ArbitrationFilterBy}"),
                Invariant($"DataFilterBy;{(int)_seeker.DataFilterBy}"),
                "Frequencies;" + string.Join(" ", (_seeker.TargetedFrequencies ?? new ClockFrequency[0]).Select(f => (uint)f)),
                Invariant($"NominalMinSamplePoint;{_seeker.ArbitrationMinimumSamplePoint}"),
                Invariant($"NominalMaxSamplePoint;{_seeker.ArbitrationMaximumSamplePoint}"),
                Invariant($"DataMinSamplePoint;{_seeker.DataMinimumSamplePoint}"),
                Invariant($"DataMaxSamplePoint;{_seeker.DataMaximumSamplePoint}"),
                Invariant($"NominalMinQuanta;{_seeker.ArbitrationMinimumQuantumCount}"),
                Invariant($"NominalMaxQuanta;{_seeker.ArbitrationMaximumQuantumCount}"),
                Invariant($"DataMinQuanta;{_seeker.DataMinimumQuantumCount}"),
                Invariant($"DataMaxQuanta;{_seeker.DataMaximumQuantumCount}"),
                Invariant($"NominalSJW;{_seeker.ArbitrationSynchronizationJumpWidth}"),
                Invariant($"DataSJW;{_seeker.DataSynchronizationJumpWidth}"),
                Invariant($"SamePrescaler;{_seeker.UseArbitrationPrescalerAsDataPrescaler}"),
                "",
                "Id;Clock (MHz);Nominal bit rate (bit/s);Nominal sample point (%);Nominal BRP;Nominal TSEG1;Nominal TSEG2;Nominal SJW;Nominal quanta;"
                    + "Data bit rate (bit/s);Data sample point (%);Data BRP;Data TSEG1;Data TSEG2;Data SJW;Data quanta"
            };
            // Row ids count from 1 for each call and do not depend on any CANFDMatch.Id.
            int id = 1;
            foreach (SingleBitrateFD item in _seeker.LastResults)
            {
                // The clock is written in whole MHz through uint division, which truncates:
                // 80000000 Hz gives 80, and any fraction of a MHz is lost. The nominal phase's
                // seven fields come before the data phase's seven, as in the header.
                lines.Add(Invariant($"{id++};{(uint)item.Frequency / 1000000};{GetPhaseFields(item.Arbitration)};{GetPhaseFields(item.Data)}"));
            }
            // Only "\n" separates lines, whatever the platform, and the text has no trailing line
            // break.
            return string.Join("\n", lines);
        }

        /// <summary>
        /// A file name without extension or dots from both bit rates, e.g. CANFD_500000_2000000.
        /// </summary>
        public string GetNameTemplate()
        {
            // Only the two targeted rates are used, so two lookups with the same rates get the
            // same name whatever their other filters or results.
            return Invariant($"CANFD_{_seeker.TargetedArbitrationBitsPerSecond}_{_seeker.TargetedDataBitsPerSecond}");
        }

        /// <summary>
        /// A short mail text with the inputs and the number of matches.
        /// </summary>
        public string GetCanFDMessageBody()
        {
            // Only the arbitration filter's Frequency flag decides whether clocks are listed; the
            // data phase's filter flags are not consulted. Each clock is shown in truncated whole
            // MHz, e.g. "80 MHz, 40 MHz".
            string clocks = _seeker.ArbitrationFilterBy.HasFlag(FilterOptions.Frequency)
                ? string.Join(", ", _seeker.TargetedFrequencies.Select(f => Invariant($"{(uint)f / 1000000} MHz")))
                : "all";
            // Each phase line puts "Nominal " or "Data " before GetFilterText's lowercase "sample
            // point: …". The match count comes from LastResults, the same list GetResult writes
            // out.
            return string.Join("\n",
                "CAN FD bit rate calculation",
                Invariant($"Nominal bit rate: {_seeker.TargetedArbitrationBitsPerSecond} bit/s, allowed deviation {_seeker.ArbitrationBitrateTolerance} %"),
                Invariant($"Data bit rate: {_seeker.TargetedDataBitsPerSecond} bit/s, allowed deviation {_seeker.DataBitrateTolerance} %"),
                "Clock frequencies: " + clocks,
                "Nominal " + GetFilterText(_seeker.ArbitrationFilterBy, _seeker.ArbitrationMinimumSamplePoint, _seeker.ArbitrationMaximumSamplePoint,
                    _seeker.ArbitrationMinimumQuantumCount, _seeker.ArbitrationMaximumQuantumCount, _seeker.ArbitrationSynchronizationJumpWidth),
                "Data " + GetFilterText(_seeker.DataFilterBy, _seeker.DataMinimumSamplePoint, _seeker.DataMaximumSamplePoint,
                    _seeker.DataMinimumQuantumCount, _seeker.DataMaximumQuantumCount, _seeker.DataSynchronizationJumpWidth),
                "Same prescaler: " + (_seeker.UseArbitrationPrescalerAsDataPrescaler ? "yes" : "no"),
                Invariant($"Matches: {_seeker.LastResults.Count}"),
                "",
                "The results are attached as a CSV file.");
        }

        /// <summary>
        /// The field order must match the header's seven columns for each phase: bit rate, sample
        /// point, BRP, TSEG1, TSEG2, SJW, quanta.
        /// </summary>
        private static string GetPhaseFields(SingleBitrate phase)
        {
            return Invariant($"{phase.BitsPerSecond};{phase.SamplePoint};{phase.BRP};{phase.TSEG1};{phase.TSEG2};{phase.SJW};{phase.TimeQuanta}");
        }

        /// <summary>
        /// The filters of one phase (or of a classic CAN lookup) as mail text.
        /// </summary>
        internal static string GetFilterText(FilterOptions filter, double minSamplePoint, double maxSamplePoint, uint minQuanta, uint maxQuanta, uint jumpWidth)
        {
            // Each part shows its values only when its flag is set and otherwise says "any"; the
            // values of an unset flag are ignored. For example, with only SamplePoint set, 75 and
            // 87.5 give "sample point: 75 to 87.5 %, quanta per bit: any, jump width: any".
            return "sample point: " + (filter.HasFlag(FilterOptions.SamplePoint) ? Invariant($"{minSamplePoint} to {maxSamplePoint} %") : "any")
                + ", quanta per bit: " + (filter.HasFlag(FilterOptions.TimeQuantumCount) ? Invariant($"{minQuanta} to {maxQuanta}") : "any")
                + ", jump width: " + (filter.HasFlag(FilterOptions.SynchronizationJumpWidth) ? Invariant($"{jumpWidth}") : "any");
        }
    }
}
