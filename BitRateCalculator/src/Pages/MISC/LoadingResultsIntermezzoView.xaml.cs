/*
 * Code-behind for a Rg.Plugins.Popup page that only loads its compiled XAML layout.
 */
using Rg.Plugins.Popup.Pages;
using Plugin.Messaging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Helpers;



namespace BitRateCalculator.Pages.MISC
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LoadingResultsIntermezzoView : PopupPage
	{

    public LoadingResultsIntermezzoView ()
    {
      InitializeComponent ();
		}

	}
}
