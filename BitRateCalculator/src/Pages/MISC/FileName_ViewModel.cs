using System.IO;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services.Dependency;
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace BitRateCalculator.Pages.MISC
{
    /// <summary>
    /// The save popup's name; the results pages set it to a free name before the popup opens.
    /// </summary>
    public class FileName_ViewModel : ViewModelBase
    {
        string _fileName = string.Empty;

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                RaisePropertyChanged(() => FileName);
            }
        }

        /// <summary>
        /// False, with an alert, for an empty name or one already taken.
        /// </summary>
        public bool CheckFileName()
        {
            string alert = null;
            if (string.IsNullOrEmpty(FileName)) alert = "File name required!";
            else if (FileHelper.CheckIfFileNameExists(FileName)) alert = "File name already exists!";
            if (alert == null) return true;
            Globals.ShortAlert(alert);
            return false;
        }

        /// <summary>
        /// Writes the content as FileName.csv into the results folder and has the media scanner see it.
        /// </summary>
        public void SaveFile(string content)
        {
            IFolderPath folderPath = DependencyService.Get<IFolderPath>();
            string path = Path.Combine(folderPath.GetFolderPath(), FilePersistence.CheckFileExtension(FileName));
            File.WriteAllText(path, content);
            folderPath.MediaScanFile(path);
            Globals.ShortAlert("File saved: " + Path.GetFileName(path));
        }
    }
}
