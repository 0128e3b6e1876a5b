using Xamarin.Forms;
using GalaSoft.MvvmLight.Ioc;


namespace BitRateCalculator.Pages.FlexCAN
{
    public partial class Page3_FlexCAN_Page : ContentPage
    {
		public Page3_FlexCAN_Page ()
		{
			InitializeComponent ();
		}


        /// <summary>
        /// Begin the Calculation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void onButtonNextClicked(object sender, System.EventArgs e)
        {
            Page3_FlexCAN_ViewModel viewModel = SimpleIoc.Default.GetInstance<Page3_FlexCAN_ViewModel>();

            // Set before compiling so the loading state covers both validation and navigation.
            viewModel.IsLoadingResults = true;
            if (viewModel.CompileValues())
            {
                // Results open only when CompileValues returns true.
                await Navigation.PushAsync(new Page4_FlexCAN_Page());
                // Cleared only after the push completes; a failed compile has cleared it in CompileValues.
                viewModel.IsLoadingResults = false;
            }
        }
    }
}
