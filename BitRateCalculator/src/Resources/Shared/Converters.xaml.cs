/*
 * Code-behind giving a build-time compiled XAML resource dictionary its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Resources.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Converters : ResourceDictionary
    {
        public Converters()
        {
            // Adds the entries declared in the paired XAML.
            InitializeComponent();
        }
    }
}
