using Xamarin.Forms;

namespace BitRateCalculator
{
    /// <summary>
    /// A Picker that the platform renderers style.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
