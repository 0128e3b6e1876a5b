using Xamarin.Forms;

namespace BitRateCalculator.Pages.MISC
{
	public partial class NavigationView : StackLayout
	{
		#region Constructors

		/// <summary>
		/// Constructs a new navigation view containing a back button and title label. Used in navigation
		/// pages, located to the top right of the navigation screen.
		/// </summary>
		public NavigationView()
		{
			// Builds the back button and title label declared in the XAML.
			InitializeComponent();
		}

		#endregion
	}
}
