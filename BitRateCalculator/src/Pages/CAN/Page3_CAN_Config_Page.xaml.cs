/*
 * Drives the CAN configuration page's buttons: Next marks the shared view model as loading and
 * opens the next page only when its values compile, while Back returns to the previous page.
 */
namespace BitRateCalculator.Pages.CAN
{
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using GalaSoft.MvvmLight.Ioc;
	using BitRateCalculator.Pages.MISC;

	/// <summary>
	/// Code-behind class for <see cref="Page3_CAN_Config_Page"/>.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page3_CAN_Config_Page : ContentPage
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Page3_CAN_Config_Page()
		{
			this.InitializeComponent();
		}

		private async void OnNextButtonClicked( Object sender, EventArgs e )
		{
			// Obtain the ViewModel from the IOC
			Page3_CAN_Config_ViewModel viewModel = SimpleIoc.Default.GetInstance<Page3_CAN_Config_ViewModel>();
			viewModel.IsLoadingResults = true;
			if( viewModel.CompileValues() )
			{
				await this.Navigation.PushAsync( new Page4_CAN_Config_Page() );
				// Cleared only after the next page has been pushed, inside the success branch.
				viewModel.IsLoadingResults = false;
			}
		}

		private void onBackButtonClicked( Object sender, EventArgs e )
		{
			// Not awaited, so the handler returns before the pop finishes.
			this.Navigation.PopAsync();
		}
	}
}
