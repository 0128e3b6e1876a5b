namespace BitRateCalculator.Pages.CANFD
{
    using BitRateCalculator.Helpers;
    using BitRateCalculator.Helpers.Email;
    using BitRateCalculator.Pages.MISC;
    using BitRateCalculator.Services.BitRateCalculation;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using Peak.Can.Bitrate;
    using Rg.Plugins.Popup.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    ///  A class that represents the presentation from behind a CANFD result page.
    /// </summary>
    public class Page5_CANFD_ViewModel : ViewModelBase
    {
        private CANFDMatch _selectedMatch;
        Xamarin.Forms.ImageSource _sortingDirectionImageUp;
        Xamarin.Forms.ImageSource _sortingDirectionImageDown;
        private CanFDResultService canFDResultService;

        /// <summary>
        /// The CAN FD bit rate seeker
        /// </summary>
        private BitrateSeekerFD m_seekerFD;

        private ICommand _sortingDirectionToggledCommand;
        private ICommand sendMailCommand;
        private ICommand saveFileCommand;

        private ICommand _collapseCellCommand;
        private string _numberOfMatches;
        private int _currentlyLastItemIndex;
        private int _noOfElementsToBeLoaded;

        private string _criteriaToSortBy;
        private string[] _emails;
        private int _latestRecordedTap;
        private bool _isLoadingResults;

        private ObservableCollection<CANFDMatch> _observableMatches;

        /// <summary>
        ///  All the BitRates results stored in a list.
        /// </summary>
        public List<CANFDMatch> Matches { get; set; }

        /// <summary>
        /// The elements to be displayed on the result page.
        /// </summary>
        public ObservableCollection<CANFDMatch> ObservableMatches
        {
            get { return _observableMatches; }
            set
            {
                _observableMatches = value;
                RaisePropertyChanged(() => ObservableMatches);
            }
        }

        /// <summary>
        /// If the cell is opened, this will store that cell for further handling.
        /// </summary>
        public CANFDMatch PreviouslySelectedMatch { get; set; }

        /// <summary>
        ///  Selected match in order to update the underlaying cell.
        /// </summary>
        public CANFDMatch SelectedMatch
        {
            get { return _selectedMatch; }
            set
            {
                // Reassigning the same match only raises the notification. Setting null clears the
                // selection without touching any cell.
                if (_selectedMatch != value)
                {
                    _selectedMatch = value;
                    if (value != null)
                    {
                        ResultDetails.PopulateCanFdDetails(SelectedMatch);
                        ExpendOrCollapseViewCell();
                    }
                }

                RaisePropertyChanged(() => SelectedMatch);
            }
        }

        /// <summary>
        /// The number of matches that were found.
        /// </summary>
        public string NumberOfMatches
        {
            get { return _numberOfMatches; }
            set
            {
                _numberOfMatches = value;
                RaisePropertyChanged(() => NumberOfMatches);
            }
        }

        /// <summary>
        /// A field that will store the sending emails.
        /// </summary>
        public string[] Emails
        {
            get { return _emails; }
            set
            {
                _emails = value;
                RaisePropertyChanged(() => Emails);
            }
        }

        /// <summary>
        ///  When the sorting criteria is changed, then this setter will make sure 
        ///  to call the method that does this action.
        /// </summary>
        public string CriteriaToSortBy
        {
            get { return _criteriaToSortBy; }
            set
            {
                _criteriaToSortBy = value;
                // "None" leaves the order unchanged. The null checks skip sorting when the lists
                // do not exist yet.
                if (_criteriaToSortBy != "None" && Matches != null && ObservableMatches != null)
                {
                    SortResults(_criteriaToSortBy);
                }

                RaisePropertyChanged(() => CriteriaToSortBy);
            }
        }

        /// <summary>
        /// Setter and getter for IsLoadingResults variable.
        /// Also will raise the notification for this property if it has changed.
        /// </summary>
        public bool IsLoadingResults
        {
            get { return _isLoadingResults; }
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }

        /// <summary>
        /// Something like a lazy load.
        /// </summary>
        public ICommand AddItemsToACollectionCommand { get; private set; }

        /// <summary>
        /// In order to collapse an expanded CAN FD cell.
        /// </summary>
        public ICommand CollapseCellCommand
        {
            get
            {
                // Created once on first access and reused afterwards.
                return _collapseCellCommand ?? (_collapseCellCommand = new RelayCommand<ItemTappedEventArgs>(CollapseAnOpenedCell));
            }
        }

        /// <summary>
        /// Command that will be executed when the direction of the sorting will be changed.
        /// </summary>
        public ICommand SortingDirectionToggledCommand
        {
            get { return _sortingDirectionToggledCommand ?? (_sortingDirectionToggledCommand = new RelayCommand<EventArgs>(ChangeSortingDirection)); }
        }

        /// <summary>
        /// Image that will be used and will be displayed on the upside of the button
        /// that changes the direction of the sorting results.
        /// </summary>
        public Xamarin.Forms.ImageSource SoringDirectionImageUp
        {
            get { return _sortingDirectionImageUp; }
            set
            {
                this._sortingDirectionImageUp = value;
                RaisePropertyChanged(nameof(SoringDirectionImageUp));
            }
        }

        /// <summary>
        /// Image that will be displayed when the direction of the sorting is changed.
        /// </summary>
        public Xamarin.Forms.ImageSource SoringDirectionImageDown
        {
            get { return _sortingDirectionImageDown; }
            set
            {
                this._sortingDirectionImageDown = value;
                RaisePropertyChanged(nameof(SoringDirectionImageDown));
            }
        }

        /// <summary>
        /// It is an event handler that will be used in Xamarin.iOS implementation in
        /// order to call a method that will collapse the previous cell when a new one is 
        /// opened.
        /// </summary>
        public static event EventHandler CANFDCellOpened;

        /// <summary>
        /// Initializes the class.
        /// </summary>
        public Page5_CANFD_ViewModel()
        {
            // Starts the lookup at construction; results arrive later through OnLookupFinished.
            InitAndProcess();
        }

        /// <summary>
        /// Changes the direction of the sorting results.
        /// It either treats the case of sorting in ascending order or
        /// descending order.
        /// 
        /// After the method is executed, everything goes as initialy.
        /// </summary>
        /// <param name="obj">Not used.</param>
        private void ChangeSortingDirection(EventArgs obj)
        {
            try
            {
                // Reverses in place. The open cell is collapsed before renumbering because the
                // lookup goes by the old Ids, which still match the shown items. Renumbering then
                // gives the new first match Id 1, so paging keeps working.
                Matches.Reverse();
                HandlePreviouseSelection(new CANFDMatch());
                SelectedMatch = null;
                RearrangeMatchIds();

                UpdateAlreadyDisplayedElements(_criteriaToSortBy);
            }
            catch (Exception ex)
            {
                Globals.ShortAlert("Alert! " + ex.Message);
            }
        }

        /// <summary>
        /// Initialize the instances and start the loading process of the results.
        /// </summary>
        internal void InitAndProcess()
        {
            _currentlyLastItemIndex = 0;
            // Page size for the first load and for each later load while scrolling.
            _noOfElementsToBeLoaded = 30;
            // -1 means no tap is recorded. Match Ids start at 1.
            _latestRecordedTap = -1;
            // A cell opened on an earlier run's page is not in the new lists.
            PreviouslySelectedMatch = null;

            SoringDirectionImageUp = Xamarin.Forms.ImageSource.FromResource("BitRateCalculator.Images.UpSorting.png");
            SoringDirectionImageDown = Xamarin.Forms.ImageSource.FromResource("BitRateCalculator.Images.DownSorting.png");
            Matches = new List<CANFDMatch>();
            ObservableMatches = new ObservableCollection<CANFDMatch>();
            SetLoadingIndicatorOn();

            // The handler is attached before the lookup starts, so the finish event cannot be
            // raised before anyone listens.
            m_seekerFD = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();
            m_seekerFD.OnLookupFinished += new LookUpFinishedEventHandler(OnLookupFinished);
            // Bound in XAML to the item appearing event, which drives loading while scrolling.
            AddItemsToACollectionCommand = new Command<ItemVisibilityEventArgs>(AddItemsToObservableCollection);

            canFDResultService = new CanFDResultService(m_seekerFD);
            m_seekerFD.LookUpBitratesAsync();
        }

        /// <summary>
        /// This method will load the initial required elements when the page is 
        /// initialized.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">Not used.</param>
        private void OnLookupFinished(object sender, LookUpFinishedEventArgs args)
        {
            try
            {
                // The lookup is started asynchronously, so collection changes are sent to the main
                // thread. The statements after this block run right after it is queued, without
                // waiting for it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    int i = 1;

                    foreach (var match in m_seekerFD.LastResults)
                    {
                        Matches.Add(new CANFDMatch(match, i));
                        i++;
                    }

                    // i starts at 1 and is incremented once per match, so i - 1 is the match
                    // count. With no matches it is "0".
                    NumberOfMatches = (i - 1).ToString();

                    for (int j = 0; j < _noOfElementsToBeLoaded; j++)
                    {
                        // Guards against fewer matches than one page. With 12 matches only indexes
                        // 0 to 11 are added.
                        if (j <= Matches.Count - 1)
                        {
                            ObservableMatches.Add(Matches.ElementAt(j));

                            // Ids are renumbered from 1, so the Id of the last shown match equals
                            // the number of matches shown. It is also the index in Matches of the
                            // next match to load: with 30 shown, the next load starts at
                            // Matches[30], which has Id 31.
                            _currentlyLastItemIndex = Matches.ElementAt(j).Id;
                        }
                    }
                    SetLoadingIndicatorOff();
                });

                // A new delegate for the same target and method compares equal, so this removes
                // the subscription and the handler runs once per lookup.
                m_seekerFD.OnLookupFinished -= new LookUpFinishedEventHandler(OnLookupFinished);
            }
            catch (Exception e)
            {
                Globals.LongAlert("Error while obtaining the results: " + e.Message);
            }
        }

        /// <summary>
        /// This method will treat the case of expanding a cell.
        /// 
        /// It will check whether the cell has been opened or collapsed. After the check, 
        /// the cell will be displayed as opened or collapsed. In case it will be opened, the
        /// CANFDCellOpened event will be triggered for the Xamarin.iOS implementeation and the
        /// UpdateAnObservableCollection metohd will be called in order to properly display the cell.
        /// </summary>
        private void ExpendOrCollapseViewCell()
        {
            try
            {
                // The event is static and raised with a null sender, so handlers cannot tell which
                // page raised it.
                CANFDCellOpened?.Invoke(null, new EventArgs());

                // Collapses the previously opened cell, so at most one cell shows details.
                if (PreviouslySelectedMatch != null)
                {
                    var previousMatch = ObservableMatches.Where(ro => ro.Id == PreviouslySelectedMatch.Id).FirstOrDefault();
                    previousMatch.AreDetailsVisible = false;
                }

                var lastMatch = ObservableMatches.Where(ro => ro.Id == SelectedMatch.Id).FirstOrDefault();
                lastMatch.AreDetailsVisible = true;

                UpdateAnObservableCollection(SelectedMatch);
                PreviouslySelectedMatch = SelectedMatch;
            }
            catch (Exception e)
            {
                Globals.LongAlert("Alert! " + e.Message);
            }
        }

        /// <summary>
        /// It will update an opened or collapsed cell.
        /// </summary>
        /// <param name="match">The cell that will be updated.</param>
        private void UpdateAnObservableCollection(CANFDMatch match)
        {
            // Removing and reinserting the same object at its index raises collection changes, so
            // the list view rebuilds that cell with its new details state.
            var theElement = ObservableMatches.Where(ro => ro.Id == match.Id).FirstOrDefault();

            Device.BeginInvokeOnMainThread(() =>
            {
                var index = ObservableMatches.IndexOf(theElement);
                if (index > -1)
                {
                    ObservableMatches.RemoveAt(index);
                    ObservableMatches.Insert(index, match);
                }
            });
        }

        /// <summary>
        /// This method will treat the case of collapsing the previously opened cell.
        /// </summary>
        /// <param name="previousMatch">The previous oppened cell that  
        ///                              will be collapsed.</param>
        private void HandlePreviouseSelection(CANFDMatch previousMatch)
        {
            if (PreviouslySelectedMatch != null)
            {
                previousMatch = ObservableMatches.Where(ro => ro.Id == PreviouslySelectedMatch.Id).FirstOrDefault();
                previousMatch.AreDetailsVisible = false;
                PreviouslySelectedMatch = null;

                // After a forced collapse, the next tap on any cell counts as a first tap.
                _latestRecordedTap = -1;
            }
        }

        /// <summary>
        /// This method will check whenever the cell will need to be collapsed or just expanded.
        /// </summary>
        /// <param name="obj">The item on which a tap occured.</param>
        private void CollapseAnOpenedCell(ItemTappedEventArgs obj)
        {
            var match = (CANFDMatch)obj.Item;

            // The first tap on a match only records its Id. A second tap on the same match
            // collapses it. Ids start at 1, so -1 never matches.
            if (_latestRecordedTap == match.Id)
            {
                _latestRecordedTap = -1;
                SelectedMatch.AreDetailsVisible = false;

                // On iOS the cell is also replaced so the collapse is redrawn. Other platforms
                // rely on the property change alone.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    UpdateAnObservableCollection(SelectedMatch);
                }

                SelectedMatch = null;
            }
            else
            {
                _latestRecordedTap = match.Id;
            }
        }

        /// <summary>
        /// The implementation  of a lazy load method.
        /// 
        /// It will load new elements once the cell on which it's called is the last 
        /// loaded one.
        /// This method is called on XAML.
        /// </summary>
        /// <param name="obj">Contains information about the cell on which it is called.</param>
        private void AddItemsToObservableCollection(ItemVisibilityEventArgs obj)
        {
            //Checks if the cell is the last loaded one.
            if (((CANFDMatch)obj.Item).Id == ObservableMatches[ObservableMatches.Count - 1].Id)
            {
                //If the no. of cells that needs to be loaded and the index of the last loaded cell 
                //is less than the total no. of matches, the new elements will be added.
                if (_currentlyLastItemIndex + _noOfElementsToBeLoaded < Matches.Count)
                {
                    // Worked example with 75 matches and 30 shown: 30 + 30 < 75, so indexes 30 to
                    // 59 are added and the index becomes 60. On the next call 60 + 30 is not below
                    // 75, so the branch below adds 60 to 74. Any later call adds nothing.
                    for (int i = _currentlyLastItemIndex; i < _currentlyLastItemIndex + _noOfElementsToBeLoaded; i++)
                    {
                        ObservableMatches.Add(Matches.ElementAt(i));
                    }

                    _currentlyLastItemIndex += _noOfElementsToBeLoaded;
                }
                //When there are no more matches to populate the cells
                else if (_currentlyLastItemIndex < Matches.Count)
                {
                    for (int i = _currentlyLastItemIndex; i < Matches.Count; i++)
                    {
                        ObservableMatches.Add(Matches.ElementAt(i));
                        // Advanced per item, so the index ends at Matches.Count.
                        _currentlyLastItemIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// This method is called when the sorting criteia is changed and a new criteria is 
        /// selected and it updates the result page according to the selected criteria.
        /// </summary>
        /// <param name="criteria">Parameter that contains the selected criteria.</param>
        private void SortResults(string criteria)
        {
            // Sorting replaces Matches, so the shown page has to be rebuilt from the new order.
            SortTheObtainedMatches(criteria);
            UpdateAlreadyDisplayedElements(criteria);
        }

        /// <summary>
        /// Sorts the obtained matches according to a specific criteria.
        /// </summary>
        /// <param name="criteria">The criteria according to which the mathces 
        /// will be sorted.</param>
        private void SortTheObtainedMatches(string criteria)
        {
            switch (criteria)
            {
                case "Frequency":
                    // Each pick sorts ascending from scratch, whatever direction was toggled
                    // before. The new list holds the same match objects in a new order. The
                    // string values are display text, so they are parsed to sort by number.
                    Matches = new List<CANFDMatch>(Matches.OrderBy(o => double.Parse(o.FrequencyString)));
                    break;

                case "Sample point":
                    Matches = new List<CANFDMatch>(Matches.OrderBy(o => o.NominalSamplePoint));
                    break;

                case "Data sample point":
                    Matches = new List<CANFDMatch>(Matches.OrderBy(o => o.DataSamplePoint));
                    break;

                case "Bit duration":
                    Matches = new List<CANFDMatch>(Matches.OrderBy(o => double.Parse(o.NominalClocksPerBitString)));
                    break;
            }

            // Paging relies on Ids being 1-based list positions, so any reordering must be
            // followed by this.
            RearrangeMatchIds();
            HandlePreviouseSelection(new CANFDMatch());
            // The setter only expands on a non-null value, so clearing it here does not open or
            // redraw any cell.
            SelectedMatch = null;
        }

        /// <summary>
        /// Updates the elements that are already displayed.
        /// </summary>
        /// <param name="criteria">Criteria to sort the list that contains the 
        ///                        matches that are displayed.</param>
        private void UpdateAlreadyDisplayedElements(string criteria)
        {
            // Assigning a new collection raises the property change, so the list is rebound and
            // shows only the first page again. Paging restarts from there.
            ObservableMatches = new ObservableCollection<CANFDMatch>();

            for (int i = 0; i < _noOfElementsToBeLoaded; i++)
            {
                if (i <= Matches.Count - 1)
                {
                    ObservableMatches.Add(Matches.ElementAt(i));
                    // Ids run 1..n in list order, so this leaves the index at the count of shown
                    // matches, at most 30.
                    _currentlyLastItemIndex = Matches.ElementAt(i).Id;
                }
            }
        }

        /// <summary>
        /// This method will take the sorted match results and it will rearange
        /// their ids in a new format.
        /// </summary>
        private void RearrangeMatchIds()
        {
            int i = 1;

            foreach (CANFDMatch match in Matches)
            {
                match.Id = i;
                i++;
            }
        }

        /// <summary>
        /// Calls a method that sends the email.
        /// </summary>
        public ICommand SendMailCommand
        {
            get { return sendMailCommand ?? (sendMailCommand = new RelayCommand(() => { SendMailAction(); })); }
        }

        /// <summary>
        /// Calls a methods that saves the results into a csv file.
        /// </summary>
        public ICommand SaveFileCommand
        {
            get { return saveFileCommand ?? (saveFileCommand = new RelayCommand(() => { SaveFileAction(); })); }
        }

        /// <summary>
        /// Treats the case that needs to be executed when the send mail button is pressed.
        /// </summary>
        private void SendMailAction()
        {
            try
            {
                string result = canFDResultService.GetResult();
                string nameTemplate = canFDResultService.GetNameTemplate();

                // The mail sends the results as a temporary file, not inline.
                string file = FilePersistence.SaveFileTemporary(result, nameTemplate);
                string messageBody = canFDResultService.GetCanFDMessageBody();

                EmailSetup.SendMail(file, messageBody);
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Exception caught in SendErrorLog: " + ex.Message);
            }
        }

        /// <summary>
        /// Treats the case that needs to be executed when the save button is pressed.
        /// </summary>
        private void SaveFileAction()
        {
            string result = canFDResultService.GetResult();
            string nameTemplate = canFDResultService.GetNameTemplate();

            // Picks a free name when one already exists, so a stored file is not reused.
            if (FileHelper.CheckIfFileNameExists(nameTemplate))
            {
                nameTemplate = FileHelper.GetAvailableFileName(nameTemplate);
            }

            // The popup reads its name from the container's shared view model instance, so the
            // name is set here before the popup is pushed.
            FileName_ViewModel viewModel = SimpleIoc.Default.GetInstance<FileName_ViewModel>();
            // The popup is given the name without its extension.
            viewModel.FileName = Path.GetFileNameWithoutExtension(nameTemplate);

            PopupNavigation.Instance.PushAsync(new FileNameView(result));
        }

        /// <summary>
        /// Sets the loading indicator on, a variable used to display the loading 
        /// indicator while the results are obtained.
        /// </summary>
        private void SetLoadingIndicatorOn()
        {
            IsLoadingResults = true;
        }

        /// <summary>
        /// Sets the loading indicator off.
        /// </summary>
        private void SetLoadingIndicatorOff()
        {
            IsLoadingResults = false;
        }
    }
}
