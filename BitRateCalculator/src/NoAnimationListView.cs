using Xamarin.Forms;

namespace BitRateCalculator
{
    /// <summary>
    /// A ListView that the platform renderers show without item animations.
    /// </summary>
    public class NoAnimationListView : ListView
    {
    }
}
