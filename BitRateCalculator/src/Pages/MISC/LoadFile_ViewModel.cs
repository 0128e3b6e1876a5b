/*
 * Lists the file names reported by the platform's IFolderPath service, without extensions, so one
 * can be picked, and tracks the current pick. PopulateFileList clears the selection and rebuilds
 * the shared list. It then raises a change notification so bound views pick up the new list.
 */
using BitRateCalculator.Services.Dependency;
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms;


namespace BitRateCalculator.Pages.MISC
{
  public class LoadFile_ViewModel : ViewModelBase
  {
    /// <summary>
    /// Static, so every instance shares one list; PopulateFileList replaces it rather than clearing
    /// it.
    /// </summary>
    static ObservableCollection<string> _observableFileList = new ObservableCollection<string>();
    string _selectedFile = string.Empty;

    public LoadFile_ViewModel() { }

    public ObservableCollection<string> ObservableFileList
    {
      get { return _observableFileList; }
      set
      {
        _observableFileList = value;
        RaisePropertyChanged(() => ObservableFileList);
      }
    }

    public string SelectedFile
    {
      get { return _selectedFile; }
      set
      {
        _selectedFile = value;
        RaisePropertyChanged(() => SelectedFile);
        // IsFileSelected is derived from the selection, so its binding has to be notified here
        // too.
        RaisePropertyChanged(() => IsFileSelected);
      }
    }

    public bool IsFileSelected => _selectedFile != string.Empty;

    public void PopulateFileList()
    {
      SelectedFile = string.Empty;
      var files = DependencyService.Get<IFolderPath>().GetListOfFiles();
      try
      {
        // Assigned to the field directly, bypassing the setter, so only the notification after the
        // loop informs bindings.
        _observableFileList = new ObservableCollection<string>();
        foreach (string file in files )
        {
          string nameOnly = Path.GetFileNameWithoutExtension(file); 
          // Names that come out empty, e.g. for ".hidden", are skipped.
          if (nameOnly != string.Empty) _observableFileList.Add(nameOnly);
        }
      }
      catch (ObjectDisposedException){}
      
      RaisePropertyChanged("ObservableFileList");
    }
  }
}
