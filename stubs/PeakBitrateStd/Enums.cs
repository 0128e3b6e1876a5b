// Replacement of the vendor's bit timing calculation library, written from its callers.
using System;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// The criteria a lookup filters its results by.
    /// </summary>
    [Flags]
    public enum FilterOptions
    {
        None = 0,
        Frequency = 1,
        SamplePoint = 2,
        TimeQuantumCount = 4,
        SynchronizationJumpWidth = 8
    }

    /// <summary>
    /// The controller family whose ranges a lookup uses.
    /// </summary>
    public enum BitrateType
    {
        Flexible,
        BTR0BTR1,
        FlexCAN,
        Rational
    }

    /// <summary>
    /// The clock frequencies a lookup can search, in Hz.
    /// </summary>
    public enum ClockFrequency : uint
    {
        F8MHz = 8000000,
        F16MHz = 16000000,
        F20MHz = 20000000,
        F24MHz = 24000000,
        F32MHz = 32000000,
        F40MHz = 40000000,
        F60MHz = 60000000,
        F80MHz = 80000000
    }
}
