using BitRateCalculator.Helpers;
using BitRateCalculator.Services;
using BitRateCalculator.Pages.CAN;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.SJA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_SJA1000_Page : ContentPage
    {
        public Page4_SJA1000_Page()
        {
            InitializeComponent();
            // Each page gets its own view model, so it opens with all filters off and default
            // values.
            BindingContext = new Page4_SJA1000_ViewModel();
        }

        /// <summary>
        /// Fields are checked in on-screen order, and the first empty or out-of-range field raises
        /// a single alert and ends the handler.
        /// </summary>
        private async void onCalculateButtonClicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as Page4_SJA1000_ViewModel;

            // The loading state is started before any field is checked.
            viewModel.IsLoadingResults = true;

            // The view model checks the fields and raises the alert; only accepted values open
            // the results.
            if (viewModel.CalculateBitRateValues())
            {
                await Navigation.PushAsync(new Page5_CAN_Config_Page());
                // Cleared after the push finishes, so the flag is already off when the user comes
                // back.
                viewModel.IsLoadingResults = false;
            }
        }
    }
}
