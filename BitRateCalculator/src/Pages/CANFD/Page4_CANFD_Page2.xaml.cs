/*
 * Code-behind for a page whose next button asks the view model from the SimpleIoc default
 * container to calculate bit rate values, and moves on to the third CAN FD page only when that
 * calculation returns true.
 */
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.CANFD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_CANFD_Page2 : ContentPage
    {
        public Page4_CANFD_Page2()
        {
            InitializeComponent();
            IsBusy = false;
        }

        async void onNextButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // A false result leaves the user on this page.
                if (SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_2>().CalculateBitRateValues())
                    await Navigation.PushAsync(new Page4_CANFD_Page3());
            }
            catch (Exception ex)
            {
                // Errors from calculation or navigation become a long alert instead of escaping
                // the async void handler.
                Globals.LongAlert("Something went wrong during calculation process: " + ex.Message);
            }
        }
    }
}
