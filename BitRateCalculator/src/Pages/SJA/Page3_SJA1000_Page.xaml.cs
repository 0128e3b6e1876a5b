/*
 * Code-behind for a page whose Next button raises a loading flag on a shared view model and opens
 * the next page only after that view model's CompileValues succeeds.
 */
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BitRateCalculator.Pages.SJA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page3_SJA1000_Page : ContentPage
    {
        #region Constructor

        public Page3_SJA1000_Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Metoda trimite utilizatorul catre urmatoarea pagina.
        /// </summary>
        private async void onButtonNextClicked(object sender, EventArgs e)
        {
            // SimpleIoc's default container returns its shared instance, so the flag set here
            // reaches every other holder of that view model.
            Page3_SJA1000_ViewModel page3ViewModel = SimpleIoc.Default.GetInstance<Page3_SJA1000_ViewModel>();


            page3ViewModel.IsLoadingResults = true;

            if (page3ViewModel.CompileValues())
            {
                await Navigation.PushAsync(new Page4_SJA1000_Page());
                // The flag is cleared only after PushAsync completes.
                page3ViewModel.IsLoadingResults = false;
            }
        }
        #endregion
    }
}
