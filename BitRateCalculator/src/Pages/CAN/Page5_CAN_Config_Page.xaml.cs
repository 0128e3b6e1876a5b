using System;
using System.Collections.ObjectModel;
using System.Linq;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services.BitRateCalculation;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Pages.SJA;
using BitRateCalculator.Pages.FlexCAN;

namespace BitRateCalculator.Pages.CAN
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page5_CAN_Config_Page : ContentPage
    {
        public Page5_CAN_Config_Page()
        {
            // Set before the BindingContext is taken from the locator, so a page opened after a
            // calculation lists that calculation's matches.
            Globals.LoadData = true;
            InitializeComponent();
            // Both arrows sit in the same cell. Starting them opposite keeps exactly one visible,
            // because the toggle flips both.
            SortingDirectionImageUp.IsVisible = true;
            SortingDirectionImageDown.IsVisible = false;
            CustomInit();
        }

        private void CustomInit()
        {
            // These strings reach CriteriaToSortBy through the SelectedItem binding, so renaming
            // one changes the value the view model receives.
            SortingPicker.Items.Add("Frequency");
            SortingPicker.Items.Add("Sample point");
            SortingPicker.Items.Add("Bitrate");
            SortingPicker.Items.Add("Bit duration");
            SortingPicker.Items.Add("None");
            // Index 0 makes "Frequency" the default and also raises SelectedIndexChanged.
            SortingPicker.SelectedIndex = 0;
        }

        private async void Restart_Button_Clicked(object sender, EventArgs e)
        {
            // Every configuration view model is reset before RestartPages, so the rebuilt pages
            // show default values.
            SimpleIoc.Default.GetInstance<Page3_CAN_Config_ViewModel>().SetToDefaults();
            SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel>().SetToDefaults();
            SimpleIoc.Default.GetInstance<Page4_CAN_Config_ViewModel_2>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page3_SJA1000_ViewModel>().SetToDefaults();
            SimpleIoc.Default.GetInstance<Page4_SJA1000_ViewModel>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page3_FlexCAN_ViewModel>().SetToDefaults();
            SimpleIoc.Default.GetInstance<Page4_FlexCAN_ViewModel>().SetToDefaults();

            await App.Instance.MainPageInstance.RestartPages();
        }

        protected override void OnDisappearing()
        {
            // Do not fetch the data when coming back to this page,
            // since there is just nothing new to load - and we save space and time!
            Globals.LoadData = false;

            base.OnDisappearing();
        }
        protected override bool OnBackButtonPressed()
        {
            // Open popups are closed before the page can be left. Returning true consumes the back
            // press, so the first press only dismisses popups.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        //This function toggles the searching direction
        private void OnChangedSortingDirectionButtonClicked(object sender, EventArgs e)
        {
            // Only the arrow images change here; the bound command handles the sorting direction
            // itself.
            SortingDirectionImageUp.IsVisible = !SortingDirectionImageUp.IsVisible;
            SortingDirectionImageDown.IsVisible = !SortingDirectionImageDown.IsVisible;

            // When changing the sorting direction, we want to scroll all the way to the top
            // for the user to see what is happening and where he is beeing sorted from
            var matches = Matches.ItemsSource as ObservableCollection<CANMatch>;
            Matches.ScrollTo(matches.FirstOrDefault(), ScrollToPosition.Start, false);
        }

        private void OnPickerIndexChanged(object sender, EventArgs e)
        {
            // When changing the sorting criteria, we want to scroll all the way to the top
            // for the user to see what is happening and where he is beeing sorted from
            var matches = Matches.ItemsSource as ObservableCollection<CANMatch>;
            Matches.ScrollTo(matches.FirstOrDefault(), ScrollToPosition.Start, false);
        }
    }
}
