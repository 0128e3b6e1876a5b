/*
 * Code-behind for a CAN configuration page. The back button pops this page off the navigation
 * stack. The next button resolves a view model from the SimpleIoc container, has it compile the
 * entered values, and on success pushes the second configuration page; any exception is shown as a
 * long alert.
 */
using System;
using BitRateCalculator.Pages;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.CAN
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_CAN_Config_Page : ContentPage
    {
        public Page4_CAN_Config_Page()
        {
            InitializeComponent();
        }

        private void onBackButtonClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private async void onNextButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var viewModel = SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel>();

                viewModel.IsLoadingResults = true;

                // The next page is pushed only when CompileValues returns true; otherwise the
                // handler does nothing further.
                if (viewModel.CompileValues())
                {
                    await Navigation.PushAsync(new Page4_CAN_Config_Page_2());
                    viewModel.IsLoadingResults = false;
                }
            }
            catch (Exception ex)
            {
                Globals.LongAlert($"Calculation error: {ex.Message}");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null)
                return;

            var lv = (ListView)sender;
            // Clearing the selection removes the row highlight after each tap.
            lv.SelectedItem = null;
        }
    }
}
