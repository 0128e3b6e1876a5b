/*
 * Shows a popup that asks for a file name, undoing any edit that introduces a forbidden character,
 * and on OK lets the view model resolved from SimpleIoc check the name and save the content given
 * to the constructor. The page closes after a successful save or on Cancel.
 */
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Helpers;

namespace BitRateCalculator.Pages.MISC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileNameView : PopupPage
    {
        private FileName_ViewModel viewModel;

        public string FileContent { get; }
        public FileNameView(string fileContent)
        {
            InitializeComponent();
            viewModel = SimpleIoc.Default.GetInstance<FileName_ViewModel>();
            FileContent = fileContent;
        }

        /// <summary>
        /// Last accepted text, restored when an edit is rejected.
        /// </summary>
        private string _previewValue = string.Empty;

        void OnTextChange(object sender, TextChangedEventArgs e)
        {
            CheckCharacterValidity();
        }

        void CheckCharacterValidity()
        {
            if (Name.Text.Equals(string.Empty))
            {
                _previewValue = string.Empty;
            }
            // Example: with "a" accepted, typing "a.b" matches the dot, so the field reverts to
            // "a". An emptied field also counts as rejected and shows the alert.
            var regex = new Regex(@"[\*\:\?\|\<\>\\\/\~\.]+");
            if (regex.IsMatch(Name.Text) || Name.Text == "")
            {
                Name.Text = _previewValue;
                Globals.ShortAlert("Ilegal character");
            }
            else
            {
                _previewValue = Name.Text;
            }
        }

        void OnOkButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // If the check fails or saving throws, the popup stays open.
                if (viewModel.CheckFileName())
                {
                    viewModel.SaveFile(FileContent);
                    PopupNavigation.Instance.PopAsync();
                }
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Error while saving file: " + ex.Message);
            }
        }

        void OnCancelButtonClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
