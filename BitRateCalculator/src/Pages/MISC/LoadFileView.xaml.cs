/*
 * Lets the user pick a saved file from a list and open its results. The constructor keeps the main
 * page and takes the view model from the SimpleIoc container. ResetFiles and RefreshFiles clear
 * the selection and rebuild the list through that view model. The OK handler shows a loading
 * popup, builds the full path and hands it to the main page.
 */
using System;
using BitRateCalculator.Extensions;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services.Dependency;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.MISC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadFileView : ContentPage
    {
        private MainPage _mainPage;
        private LoadFile_ViewModel _ViewModel;

        public LoadFileView(MainPage mainPage)
        {
            InitializeComponent();

            _mainPage = mainPage;
            _ViewModel = SimpleIoc.Default.GetInstance<LoadFile_ViewModel>();
        }

        public void ResetFiles()
        {
            _ViewModel.SelectedFile = string.Empty;
        }

        public void RefreshFiles()
        {
            _ViewModel.PopulateFileList();
        }

        private async void OnOkButtonClicked(object sender, EventArgs e)
        {
            // With nothing selected, only an alert is shown and no navigation happens.
            if (ListFiles.SelectedItem != null)
            {
                await PopupNavigation.Instance.PushAsync(new LoadingResultsIntermezzoView(), true);
                Globals.ShortAlert("Loading results!");

                // The list item's ToString text serves as the file name.
                string fullpath = GetFilePath(ListFiles.SelectedItem.ToString());
                await _mainPage.NavigatePage(fullpath);
            }
            else
            {
                Globals.ShortAlert("Required selection!");
            }
        }

        private string GetFilePath(string selectedFile)
        {
            string correctedFileName = FilePersistence.CheckFileExtension(selectedFile);
            // The name is joined to the folder path that the platform's IFolderPath implementation
            // supplies.
            string folderPath = DependencyService.Get<IFolderPath>().GetFolderPath();

            return System.IO.Path.Combine(folderPath, correctedFileName);
        }
    }
}
