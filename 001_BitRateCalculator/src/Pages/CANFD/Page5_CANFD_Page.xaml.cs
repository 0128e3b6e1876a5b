using System;
using System.Collections.ObjectModel;
using System.Linq;
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Services.BitRateCalculation;
namespace BitRateCalculator.Pages.CANFD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page5_CANFD_Page : ContentPage
    {
        public Page5_CANFD_Page()
        {
            InitializeComponent();
            // Only one direction image is visible at a time, starting with up. The click handler
            // flips both together to keep it that way.
            SortingDirectionImageUp.IsVisible = true;
            SortingDirectionImageDown.IsVisible = false;
            CustomInit();
        }
        private void CustomInit()
        {
            SortingPicker.Items.Add("Frequency");
            SortingPicker.Items.Add("Sample point");
            SortingPicker.Items.Add("Data sample point");
            SortingPicker.Items.Add("Bit duration");
            SortingPicker.Items.Add("None");
            // The first entry, "Frequency", is the initial sort key.
            SortingPicker.SelectedIndex = 0;
        }

        private async void Restart_Button_Clicked(object sender, EventArgs e)
        {
            // All four input view models go back to defaults before RestartPages, so the rebuilt
            // pages show default values.
            SimpleIoc.Default.GetInstance<Page3_CANFD_ViewModel>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_2>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_3>().SetToDefaults();

            await App.Instance.MainPageInstance.RestartPages();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Globals.LoadData = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The popups are closed first and the press is consumed, so the page stays put.
            // PopAllAsync is not awaited because this override must return synchronously.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        private void OnChangedSortingDirectionButtonClicked(object sender, EventArgs e)
        {
            SortingDirectionImageUp.IsVisible = !SortingDirectionImageUp.IsVisible;
            SortingDirectionImageDown.IsVisible = !SortingDirectionImageDown.IsVisible;

            ObservableCollection<CANFDMatch> Matches = this.Matches.ItemsSource as ObservableCollection<CANFDMatch>;

            // After a re-sort, jump without animation to the first match.
            this.Matches.ScrollTo(Matches.FirstOrDefault(), ScrollToPosition.Start, false);
        }

        private void OnPickerIndexChanged(object sender, EventArgs e)
        {

            ObservableCollection<CANFDMatch> Matches = this.Matches.ItemsSource as ObservableCollection<CANFDMatch>;

            this.Matches.ScrollTo(Matches.FirstOrDefault(), ScrollToPosition.Start, false);

        }

    }
}
