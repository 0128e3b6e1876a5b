using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.CANFD
{
	/// <summary>
	/// The synchronisation jump width page of CANFD bitrate calculator in detail module
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page4_CANFD_Page3 : ContentPage
	{
		/// <summary>
		/// Constructor of the class that initializes component of this view
		/// </summary>
		public Page4_CANFD_Page3 ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Callback on Calculate Button Click
		/// </summary>
		/// <param name="sender">sender.</param>
		/// <param name="e">Event arguments.</param>
		async void onCalculateButtonClicked (object sender, EventArgs e)
		{
			// An exception escaping this async void handler could not be caught by its caller, so
			// the whole body, including the awaited navigation, stays in this try and failures
			// become a long toast.
			try
			{
				//fetch the instance of the view model
				Page4_CANFD_ViewModel_3 viewModel = SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_3>();

				// show spinner
				viewModel.IsLoadingResults = true;

				//call the function that calculates the values; if successfull
				if (viewModel.CalculateBitRateValues())
				{
					await Navigation.PushAsync (new Page5_CANFD_Page());
					// The spinner flag is cleared only after the results page is pushed; on a false
					// result CalculateBitRateValues has cleared it, and an exception leaves it set.
					viewModel.IsLoadingResults = false;
				}
			}
			catch (Exception ex)
			{
				//Show long version of toast message on the screen (alert msg)
				Globals.LongAlert ("Something went wrong during calculation process: " + ex.Message);

			}
		}
	}
}
