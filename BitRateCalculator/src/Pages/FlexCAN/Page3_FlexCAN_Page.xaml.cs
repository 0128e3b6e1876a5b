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
            Page3_FlexCAN_ViewModel page3_SJA1000_ViewModel = SimpleIoc.Default.GetInstance<Page3_FlexCAN_ViewModel>();

            // Set before compiling so the loading state covers both validation and navigation.
            page3_SJA1000_ViewModel.IsLoadingResults = true;
            if (page3_SJA1000_ViewModel.CompileValues())
            {
                // Results open only when CompileValues returns true.
                await Navigation.PushAsync(new Page4_FlexCAN_Page());
                // Cleared only after the push completes; a failed compile has cleared it in CompileValues.
                page3_SJA1000_ViewModel.IsLoadingResults = false;
            }
        }
    }
}
