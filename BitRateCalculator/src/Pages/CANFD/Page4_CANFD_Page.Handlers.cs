/*
 * Handles two page events: the next button asks the shared view model to compile its values and
 * opens the second CAN FD page only when that succeeds, and a list tap clears the selection.
 */
using Plugin.Settings;
using System;

namespace BitRateCalculator.Pages.CANFD
{
    public partial class Page4_CANFD_Page : Xamarin.Forms.ContentPage
	{
        private async void OnNextButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // The view model comes from the default SimpleIoc container, so this handler works
                // on the same instance registered there.
                var ViewModel = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel>();
                ViewModel.IsLoadingResults = true;

                if (ViewModel.CompileValues())
                {
                    await Navigation.PushAsync(new Page4_CANFD_Page2());
                    // The loading flag is cleared only after navigation finishes.
                    ViewModel.IsLoadingResults = false;
                }
            }
            catch (Exception ex)
            {
                // Any error from compiling or navigating is shown as a long alert instead of
                // leaving this async void handler.
                Helpers.Globals.LongAlert($"Alert: {ex.Message}");
            }
        }

        private void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            //https://stackoverflow.com/questions/15141606/clear-attachment-listview-selection-programmatically/15289910#15289910
            if (e == null) return;

            var TappedListView = (Xamarin.Forms.ListView)sender;
            // Clearing the selection stops a tapped row from staying highlighted.
            TappedListView.SelectedItem = null;
        }
    }
}
