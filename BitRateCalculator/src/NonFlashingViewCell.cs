using Xamarin.Forms;

namespace BitRateCalculator
{
    /// <summary>
    /// A ViewCell that the platform renderers show without the selection flash.
    /// </summary>
    public class NonFlashingViewCell : ViewCell
    {
    }
}
