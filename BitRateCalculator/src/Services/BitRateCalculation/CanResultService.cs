using System.Collections.Generic;
using System.Linq;
using Peak.Can.Bitrate;
using static System.FormattableString;

namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// Turns the inputs and the latest results of the classic CAN seeker (also SJA1000 and
    /// FlexCAN) into the text that is saved, named and sent.
    /// </summary>
    public class CanResultService
    {
        private readonly BitrateSeeker _seeker;

        public CanResultService(BitrateSeeker seeker)
        {
            _seeker = seeker;
        }

        /// <summary>
        /// The inputs as Key;Value lines, an empty line, then a header and one row per match in
        /// the order of LastResults. Numbers are written in the invariant culture.
        /// </summary>
        public string GetResult()
        {
            var lines = new List<string>
            {
                "Calculation;CAN",
                Invariant($"Mode;{_seeker.Mode}"),
                Invariant($"BitRate;{_seeker.TargetedBitsPerSecond}"),
                Invariant($"Tolerance;{_seeker.BitrateTolerance}"),
                Invariant($"FilterBy;{(int)_seeker.FilterBy}"),
                "Frequencies;" + string.Join(" ", (_seeker.RequiredFrequencies ?? new ClockFrequency[0]).Select(f => (uint)f)),
                Invariant($"MinSamplePoint;{_seeker.MinimumSamplePoint}"),
                Invariant($"MaxSamplePoint;{_seeker.MaximumSamplePoint}"),
                Invariant($"MinQuanta;{_seeker.MinimumTimeQuantumCount}"),
                Invariant($"MaxQuanta;{_seeker.MaximumTimeQuantumCount}"),
                Invariant($"SJW;{_seeker.SynchronizationJumpWidth}"),
                "",
                "Id;Clock (MHz);Bit rate (bit/s);Sample point (%);Quanta;BRP;TSEG1;TSEG2;SJW;Tq (ns);Tbit (ns);Clocks per bit;BTR0BTR1"
            };
            int id = 1;
            foreach (SingleBitrate item in _seeker.LastResults)
            {
                string btr = item.Type == BitrateType.BTR0BTR1 ? item.BTR0BTR1.ToString("X4") + "h" : "";
                lines.Add(Invariant($"{id++};{(uint)item.Frequency / 1000000};{item.BitsPerSecond};{item.SamplePoint};{item.TimeQuanta};{item.BRP};{item.TSEG1};{item.TSEG2};{item.SJW};{item.Tq};{item.Tbit};{item.ClocksPerBit};{btr}"));
            }
            return string.Join("\n", lines);
        }

        /// <summary>
        /// A file name without extension or dots from the family and the bit rate, e.g. CAN_500000.
        /// </summary>
        public string GetNameTemplate()
        {
            return Invariant($"{GetFamily()}_{_seeker.TargetedBitsPerSecond}");
        }

        /// <summary>
        /// A short mail text with the inputs and the number of matches.
        /// </summary>
        public string GetCanMessageBody()
        {
            FilterOptions filter = _seeker.FilterBy;
            string clocks = filter.HasFlag(FilterOptions.Frequency)
                ? string.Join(", ", _seeker.RequiredFrequencies.Select(f => Invariant($"{(uint)f / 1000000} MHz")))
                : "default";
            return string.Join("\n",
                Invariant($"{GetFamily()} bit rate calculation"),
                Invariant($"Bit rate: {_seeker.TargetedBitsPerSecond} bit/s, allowed deviation {_seeker.BitrateTolerance} %"),
                "Clock frequencies: " + clocks,
                "Filters: " + CanFDResultService.GetFilterText(filter, _seeker.MinimumSamplePoint, _seeker.MaximumSamplePoint,
                    _seeker.MinimumTimeQuantumCount, _seeker.MaximumTimeQuantumCount, _seeker.SynchronizationJumpWidth),
                Invariant($"Matches: {_seeker.LastResults.Count}"),
                "",
                "The results are attached as a CSV file.");
        }

        private string GetFamily()
        {
            return _seeker.Mode == BitrateType.BTR0BTR1 ? "SJA1000" : _seeker.Mode == BitrateType.FlexCAN ? "FlexCAN" : "CAN";
        }
    }
}
