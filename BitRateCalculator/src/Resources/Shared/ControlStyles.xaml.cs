/*
 * Resource dictionary whose paired XAML is compiled at build time and loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Resources.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ControlStyles : ResourceDictionary
	{
		public ControlStyles()
		{
			// Fills the dictionary from its XAML; skipping this leaves it empty.
			InitializeComponent();
		}
	}
}
