// Replacement of the vendor's bit timing calculation library, written from its callers.
using System;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// Handles the end of a lookup.
    /// </summary>
    public delegate void LookUpFinishedEventHandler(object sender, LookUpFinishedEventArgs e);

    /// <summary>
    /// Arguments of the end of a lookup; the results are in the seeker's LastResults.
    /// </summary>
    public class LookUpFinishedEventArgs : EventArgs
    {
    }
}
