using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalaSoft.MvvmLight.Ioc;

using BitRateCalculator.Helpers;

namespace BitRateCalculator.Pages.CANFD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page3_CANFD_Page : ContentPage
    {
        #region Constructors

        /// <summary>
        /// Instantiates a new CANFD page 3, on this page the user can enter in multiple CAN FD settings.
        /// </summary>
        public Page3_CANFD_Page()
        {
            InitializeComponent();
        }

        #endregion

        #region Private methods

        private async void onNextButtonClicked(object sender, EventArgs e)
        {
            // The handler is async void, so any exception escaping it would surface on the UI
            // thread; failures are shown as an alert instead.
            try
            {
                Page3_CANFD_ViewModel viewModel = SimpleIoc.Default.GetInstance<Page3_CANFD_ViewModel>();

                // start the spinner to display to the user that the app is still doing somethinng
                viewModel.IsLoadingResults = true;

                // The results page opens only when CompileValues returns true.
                if (viewModel.CompileValues())
                {
                    await Navigation.PushAsync(new Page4_CANFD_Page());

                    // stop the spinner, results have been calculates
                    viewModel.IsLoadingResults = false;
                }
            } catch (Exception ex)
            {
                Globals.LongAlert("Error: " + ex.Message);
            }
        }
        #endregion
    }
}
