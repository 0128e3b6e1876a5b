/*
 * Handles the calculate button of a CAN configuration page: a container-resolved view model
 * computes bitrate values, and on success the results page is pushed, while exceptions become a
 * long alert.
 */
using System;
using BitRateCalculator.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Ioc;

namespace BitRateCalculator.Pages.CAN
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_CAN_Config_Page_2 : ContentPage
    {
        public Page4_CAN_Config_Page_2()
        {
            InitializeComponent();
        }

        async void onCalculateButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var viewModel = SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel_2>();
                viewModel.IsLoadingResults = true;
                // Navigation happens only when the calculation returns true.
                if (viewModel.CalculateBitrateValues())
                {
					await this.Navigation.PushAsync(new Page5_CAN_Config_Page());
                    viewModel.IsLoadingResults = false;
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps exceptions from escaping the async void handler.
                Globals.LongAlert("Calculation error: " + ex.Message);
            }

        }

    }

}
