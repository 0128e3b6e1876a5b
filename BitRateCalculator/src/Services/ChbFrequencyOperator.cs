using System;
using System.Collections.Generic;
using System.Linq;
using Peak.Can.Bitrate;
using Xamarin.Forms;

namespace BitRateCalculator.Services
{
    /// <summary>
    /// The clock frequencies the pages offer as a check list.
    /// </summary>
    public static class ChbFrequencyOperator
    {
        /// <summary>
        /// One row of the check list.
        /// </summary>
        public class ChbFrequency
        {
            internal ClockFrequency Clock { get; }

            public ChbFrequency(ClockFrequency clock)
            {
                Clock = clock;
                Designator = ((uint)clock / 1000000) + " MHz";
                FreqCheckedImage = ImageSource.FromResource("BitRateCalculator.Images.Checked.png", typeof(ChbFrequency));
            }

            public string Designator { get; }

            public ImageSource FreqCheckedImage { get; }

            public bool isSelected { get; set; }

            public bool isEnabledForSelection { get; set; } = true;
        }

        /// <summary>
        /// A new list on each read, so every page keeps its own selection: all clocks, with
        /// 80 MHz selected and locked as the only selected one.
        /// </summary>
        public static List<ChbFrequency> AllAvailableFrequencies
        {
            get
            {
                return Enum.GetValues(typeof(ClockFrequency)).Cast<ClockFrequency>()
                    .Select(clock => new ChbFrequency(clock)
                    {
                        isSelected = clock == ClockFrequency.F80MHz,
                        isEnabledForSelection = clock != ClockFrequency.F80MHz
                    })
                    .ToList();
            }
        }

        public static ClockFrequency[] GetRequiredFrequencies(List<ChbFrequency> frequencies)
        {
            return frequencies.Where(frequency => frequency.isSelected).Select(frequency => frequency.Clock).ToArray();
        }
    }
}
