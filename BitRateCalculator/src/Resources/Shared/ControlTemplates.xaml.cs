/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Resources.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlTemplates : ResourceDictionary
    {
        public ControlTemplates()
        {
            // Fills the dictionary from its compiled XAML markup.
            InitializeComponent();
        }
    }
}
