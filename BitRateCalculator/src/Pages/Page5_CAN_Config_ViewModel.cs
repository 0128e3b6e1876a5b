/*
 * Shows the results of a CAN bitrate lookup as a sortable list that loads in pages and whose
 * entries expand to show register details. InitAndProcess starts the lookup on a shared
 * BitrateSeeker. When the lookup finishes, each result becomes a CANMatch of display strings in
 * Matches, and the first thirty are copied into ObservableMatches, the collection the view binds
 * to. More pages of thirty are appended as the last displayed item appears; paging relies on Id
 * being position plus one. Sorting and reversing rebuild Matches, renumber the Ids and reload the
 * first page, and the results can also be mailed or saved through a popup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using BitRateCalculator.Helpers.Email;
using Peak.Can.Bitrate;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Helpers;
using static BitRateCalculator.Services.BitRateCalculation.CanResultService;
using BitRateCalculator.Services.BitRateCalculation;
using BitRateCalculator.Services.Dependency;

namespace BitRateCalculator.Pages
{
    public class Page5_CAN_Config_ViewModel : ViewModelBase
    {
        CANMatch _selectedMatch;

        ImageSource _sortingDirectionImageUp;
        ImageSource _sortingDirectionImageDown;

        CanResultService canResultService;
        BitrateSeeker m_seeker;
        ICommand sendMailCommand;
        ICommand saveFileCommand;
        ICommand _collapseCellCommand;
        ICommand _sortingDirectionToggledCommand;

        string _numberOfMatches;
        /// <summary>
        /// Number of matches already copied from Matches into ObservableMatches, which is also the
        /// index in Matches of the next one to append; it is often set from a match Id, which
        /// equals position plus one after numbering.
        /// </summary>
        int _currentlyLastItemIndex;
        /// <summary>
        /// Page size: thirty matches on the first load and on each appended page.
        /// </summary>
        int _noOfElementsToBeLoaded;
        string _criteriaToSortBy;
        /// <summary>
        /// Id of the item tapped last, or -1 for none; a second tap on the same Id collapses its
        /// opened cell.
        /// </summary>
        int _latestRecordedTap;
        bool _isLoadingResults;
        ObservableCollection<CANMatch> _observableMatches;
        ICommand _selectMatchItemCommand;

        /// <summary>
        /// Raised with a null sender each time a cell is expanded; it is static, so handlers attach
        /// to the type rather than to an instance.
        /// </summary>
        public static event EventHandler CANCellOpened;

        /// <summary>
        /// All results in their current order, while ObservableMatches holds only the prefix loaded
        /// so far.
        /// </summary>
        public List<CANMatch> Matches { get; set; }
        public ObservableCollection<CANMatch> ObservableMatches
        {
            get => _observableMatches;
            set
            {
                _observableMatches = value;
                RaisePropertyChanged(() => ObservableMatches);
            }
        }

        /// <summary>
        /// The match whose details are currently expanded, kept so it can be collapsed when another
        /// one opens or the list is reordered.
        /// </summary>
        CANMatch PreviouslySelectedMatch { get; set; }
        public CANMatch SelectedMatch
        {
            get => _selectedMatch;
            set
            {
                // Only a different, non-null value expands a cell; null or the same match just
                // raises the change notification.
                if (_selectedMatch != value)
                {
                    _selectedMatch = value;
                    if (value != null)
                    {
                        ResultDetails.PopulateCanDetails(SelectedMatch);
                        ExpendOrCollapseViewCell();
                    }
                }
                RaisePropertyChanged(() => SelectedMatch);
            }
        }
        public string NumberOfMatches
        {
            get => _numberOfMatches;
            set
            {
                _numberOfMatches = value;
                RaisePropertyChanged(() => NumberOfMatches);
            }
        }
        public bool IsLoadingResults
        {
            get => _isLoadingResults;
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }
        public string CriteriaToSortBy
        {
            get => _criteriaToSortBy;
            set
            {
                _criteriaToSortBy = value;
                // "None", or a sort chosen before the lists exist, leaves the order unchanged; any
                // other value sorts ascending and reloads the first page.
                if (_criteriaToSortBy != "None" && Matches != null && ObservableMatches != null)
                {
                    SortResults(_criteriaToSortBy);
                }
                RaisePropertyChanged(() => CriteriaToSortBy);
            }
        }
        public ICommand AddItemsToACollectionCommand { get; private set; }
        public ICommand CollapseCellCommand => _collapseCellCommand ?? (_collapseCellCommand = new RelayCommand<ItemTappedEventArgs>(CollapseAnOpenedCell));
        public ICommand SortingDirectionToggledCommand => _sortingDirectionToggledCommand ?? (_sortingDirectionToggledCommand = new RelayCommand<EventArgs>(ChangeSortingDirection));
        public ICommand SelectMatchItemCommand => _selectMatchItemCommand ?? (_selectMatchItemCommand = new RelayCommand<string>(SetUpASelectedMatch)); 
        /// <summary>
        /// The view passes the Id as text, so it is compared with Id.ToString(); an unknown Id
        /// yields null, which clears SelectedMatch without collapsing the opened cell.
        /// </summary>
        private void SetUpASelectedMatch(string id)
        {
            SelectedMatch = ObservableMatches.Where(ro => ro.Id.ToString() == id).FirstOrDefault();
        }

        public ImageSource SortingDirectionImageUp
        {
            get
            { return _sortingDirectionImageUp; }
            set
            {
                _sortingDirectionImageUp = value;
                RaisePropertyChanged("SortingDirectionImageUp");
            }
        }
        public ImageSource SortingDirectionImageDown
        {
            get
            { return _sortingDirectionImageDown; }
            set
            {
                _sortingDirectionImageDown = value;
                RaisePropertyChanged("SortingDirectionImageDown");
            }
        }

        public Page5_CAN_Config_ViewModel()
        {
            InitAndProcess();
        }
        /// <summary>
        /// Flips the current order, then reloads the first page, so the user sees the opposite end
        /// of the list first.
        /// </summary>
        internal void ChangeSortingDirection(EventArgs obj)
        {
            try
            {
                // List<T>.Reverse reorders in place; the Ids are renumbered afterwards so that Id
                // again equals position plus one.
                Matches.Reverse();
                // The opened cell is collapsed and tap tracking reset before the displayed list is
                // rebuilt.
                HandlePreviouseSelection(new CANMatch());
                SelectedMatch = null;
                RearrangeMatchIds();
                UpdateAlreadyDisplayedElements(_criteriaToSortBy);
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.ShortAlert("Alert! " + ex.Message);
            }
        }
        /// <summary>
        /// Resets paging and selection state, then starts a fresh lookup; the order matters because
        /// the lists must exist before OnLookupFinished fills them.
        /// </summary>
        internal void InitAndProcess()
        {
            _currentlyLastItemIndex = 0;
            _noOfElementsToBeLoaded = 30;
            _latestRecordedTap = -1;
            // A rerun starts with no opened cell, as the previous matches are gone.
            PreviouslySelectedMatch = null;

            // Embedded resource names are the assembly namespace followed by folder and file, for
            // example BitRateCalculator.Images.UpSorting.png.
            SortingDirectionImageUp = ImageSource.FromResource(nameof(BitRateCalculator) + ".Images.UpSorting.png");
            SortingDirectionImageDown = ImageSource.FromResource(nameof(BitRateCalculator) + ".Images.DownSorting.png");

            Matches = new List<CANMatch>();
            ObservableMatches = new ObservableCollection<CANMatch>();
            SetLoadingIndicatorOn();

            AddItemsToACollectionCommand = new Command<ItemVisibilityEventArgs>(AddItemsToObservableCollection);
            // The seeker comes from the shared SimpleIoc container, and the handler is attached
            // before LookUpAsync starts the lookup, so it is in place when the lookup finishes.
            m_seeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();
            m_seeker.OnLookupFinished += OnLookupFinished;
            // The result service wraps the same seeker and supplies the text, file name and mail
            // body used by the mail and save actions.
            canResultService = new CanResultService(m_seeker);
            m_seeker.LookUpAsync();
        }
        private void OnLookupFinished(object sender, LookUpFinishedEventArgs args)
        {
            try
            {
                // The bound collections are filled on the main thread; with 12 results the loop
                // adds all 12 and leaves _currentlyLastItemIndex at 12, and with 75 it stops after
                // 30.
                Device.BeginInvokeOnMainThread(() =>
                {
                    FillMatches();
                    for (int i = 0; i < _noOfElementsToBeLoaded; i++)
                    {
                        if (i <= Matches.Count - 1)
                        {
                            ObservableMatches.Add(Matches.ElementAt(i));
                            _currentlyLastItemIndex = Matches.ElementAt(i).Id;
                        }
                    }
                    SetLoadingIndicatorOff();
                });
                // Detaching limits this handler to one lookup; a rerun through InitAndProcess
                // attaches it again.
                m_seeker.OnLookupFinished -= OnLookupFinished;
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Error while obtaining the results: " + ex.Message);
            }
        }
        /// <summary>
        /// Collapses the previously opened match, expands the selected one, redraws it, notifies
        /// CANCellOpened and remembers it as the opened match; any exception becomes an alert.
        /// </summary>
        private void ExpendOrCollapseViewCell()
        {
            try
            {
                if (PreviouslySelectedMatch != null)
                {
                    ObservableMatches.Where(ro => ro.Id == PreviouslySelectedMatch.Id).FirstOrDefault().AreDetailsVisible = false;
                }
                ObservableMatches.Where(ro => ro.Id == SelectedMatch.Id).FirstOrDefault().AreDetailsVisible = true;
                // Removing and reinserting the match at the same index makes the list redraw that
                // cell with its new visibility.
                UpdateAnObservableCollection(SelectedMatch);
                CANCellOpened?.Invoke(null, new EventArgs());
                PreviouslySelectedMatch = SelectedMatch;
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Alert! " + ex.Message);
            }
        }
        /// <summary>
        /// Finds the opened match again by Id in the displayed list, collapses it, and clears both
        /// the opened-match and tap tracking.
        /// </summary>
        private void HandlePreviouseSelection(CANMatch previousMatch)
        {
            if (PreviouslySelectedMatch != null)
            {
                previousMatch = ObservableMatches.Where(ro => ro.Id == PreviouslySelectedMatch.Id).FirstOrDefault();
                previousMatch.AreDetailsVisible = false;
                PreviouslySelectedMatch = null;
                _latestRecordedTap = -1;
            }
        }
        /// <summary>
        /// Taps work in pairs: the first tap on an item only records its Id, and a second tap on
        /// the same item collapses it and clears the selection; taps on Id 4 then 4 collapse it,
        /// while 4 then 7 just records 7.
        /// </summary>
        private void CollapseAnOpenedCell(ItemTappedEventArgs obj)
        {
            CANMatch item = (CANMatch)obj.Item;
            if (_latestRecordedTap == item.Id)
            {
                _latestRecordedTap = -1;
                SelectedMatch.AreDetailsVisible = false;
                // Only on iOS is the match reinserted after its flag is cleared.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    UpdateAnObservableCollection(SelectedMatch);
                }
                SelectedMatch = null;
            }
            else
            {
                _latestRecordedTap = item.Id;
            }
        }
        private void UpdateAnObservableCollection(CANMatch match)
        {
            // The match is found by Id now, but the replacement is queued to the main thread; if
            // it is no longer displayed, IndexOf gives -1 and the list is left unchanged.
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
        /// Builds one CANMatch per seeker result with Ids from 1 upward, turning numbers into the
        /// strings the list displays.
        /// </summary>
        private void FillMatches()
        {
            int count = 1;
            foreach (SingleBitrate item in m_seeker.LastResults)
            {
                // Frequency is cast to int and divided by 1,000,000 with integer division, so
                // 80,000,000 becomes "80" and 16,500,000 becomes "16"; BTR0BTR1 and Rational
                // results get a taller details area, "195" instead of "170", the same types for
                // which GetMatchDetails shows the BTR0BTR1 value.
                Matches.Add(new CANMatch()
                {
                    Id = count,
                    Frequency = ((int)item.Frequency / 1000000).ToString(),
                    BitDuration = item.TimeQuanta.ToString(),
                    Bitrate = (Math.Round(item.BitsPerSecond, 2)).ToString(),
                    SamplePoint = (Math.Round(item.SamplePoint, 2)).ToString(),
                    MatchDetails = GetMatchDetails(item),
                    DetailsAreaHeight = (((item.Type.Equals(BitrateType.BTR0BTR1) || item.Type.Equals(BitrateType.Rational))) ? "195" : "170")
                });
                count++;
            }
            // count ends one past the last Id, so 12 results give "12" and no results give "0".
            NumberOfMatches = (count - 1).ToString();
        }
        private MatchDetails GetMatchDetails(SingleBitrate singleBitrate)
        {
            // Register values are formatted with the current UI culture.
            var ci = System.Globalization.CultureInfo.CurrentUICulture;
            MatchDetails match = new MatchDetails()
            {
                BRP = singleBitrate.BRP.ToString(ci),
                ClocksPerBit = singleBitrate.ClocksPerBit.ToString(ci),
                SJW = singleBitrate.SJW.ToString(ci),
                TSEG1 = singleBitrate.TSEG1.ToString(ci),
                TSEG2 = singleBitrate.TSEG2.ToString(ci),
                TQ = singleBitrate.Tq.ToString(ci),
                Tbit = singleBitrate.Tbit.ToString(ci)
            };
            if (singleBitrate.Type.Equals(BitrateType.BTR0BTR1) || singleBitrate.Type.Equals(BitrateType.Rational))
            {
                match.IsVisibleBitrate = true;
                // X4 gives four uppercase hex digits, so 0x1C becomes "001Ch".
                match.BTR0BTR1 = singleBitrate.BTR0BTR1.ToString("X4") + "h";
            }
            return match;
        }
        /// <summary>
        /// Appends the next page when the last displayed item appears; with 75 matches, loads go 0
        /// to 29, then 30 to 59, then the remaining 60 to 74, after which nothing more is added.
        /// </summary>
        private void AddItemsToObservableCollection(ItemVisibilityEventArgs obj)
        {
            CANMatch currentlyBindedItem = (CANMatch)obj.Item;
            try
            {
                // Only the appearance of the last displayed item triggers loading; earlier items
                // scrolling into view do nothing.
                if (currentlyBindedItem.Id == ObservableMatches[ObservableMatches.Count - 1].Id)
                {
                    // A full page is added only when one still fits strictly before the end;
                    // otherwise the second branch adds whatever remains.
                    if (_currentlyLastItemIndex + _noOfElementsToBeLoaded < Matches.Count)
                    {
                        for (int i = _currentlyLastItemIndex; i < _currentlyLastItemIndex + _noOfElementsToBeLoaded; i++)
                        {
                            ObservableMatches.Add(Matches.ElementAt(i));
                        }
                        _currentlyLastItemIndex = _currentlyLastItemIndex + _noOfElementsToBeLoaded;
                    }
                    else if (_currentlyLastItemIndex < Matches.Count)
                    {
                        for (int i = _currentlyLastItemIndex; i < Matches.Count; i++)
                        {
                            ObservableMatches.Add(Matches.ElementAt(i));
                            _currentlyLastItemIndex++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Error! " + ex.Message);
            }
        }
        /// <summary>
        /// Sorts the full list and reloads the first page, turning any exception, such as a value
        /// that fails to parse, into an alert.
        /// </summary>
        private void SortResults(string criteria)
        {
            try
            {
                SortTheObtainedMatches(criteria);
                UpdateAlreadyDisplayedElements(criteria);
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Alert! " + ex.Message);
            }
        }
        private void SortTheObtainedMatches(string criteria)
        {
            // The values are display text, so they are parsed to sort by number.
            switch (criteria)
            {
                case "Frequency":
                    // OrderBy is ascending and stable, so equal values keep their relative order;
                    // descending order comes only from ChangeSortingDirection.
                    Matches = new List<CANMatch>(Matches.OrderBy(o => double.Parse(o.Frequency)));
                    break;
                case "Sample point":
                    Matches = new List<CANMatch>(Matches.OrderBy(o => double.Parse(o.SamplePoint)));
                    break;
                case "Bitrate":
                    Matches = new List<CANMatch>(Matches.OrderBy(o => double.Parse(o.Bitrate)));
                    break;
                case "Bit duration":
                    Matches = new List<CANMatch>(Matches.OrderBy(o => double.Parse(o.BitDuration)));
                    break;
                // An unknown criterion keeps the current order but still renumbers and clears the
                // selection below.
                default:
                    break;
            }
            // Renumbering keeps Id equal to position plus one, which paging reads back as a count.
            RearrangeMatchIds();
            HandlePreviouseSelection(new CANMatch());
            SelectedMatch = null;
        }
        /// <summary>
        /// Swaps in a new bound collection holding at most the first thirty matches, and sets
        /// _currentlyLastItemIndex from the last loaded Id, so with 75 matches it becomes 30 and
        /// scrolling continues from there.
        /// </summary>
        private void UpdateAlreadyDisplayedElements(string criteria)
        {
            ObservableMatches = new ObservableCollection<CANMatch>();
            for (int i = 0; i < _noOfElementsToBeLoaded; i++)
            {
                if (i <= Matches.Count - 1)
                {
                    ObservableMatches.Add(Matches.ElementAt(i));
                    _currentlyLastItemIndex = Matches.ElementAt(i).Id;
                }
            }
        }
        /// <summary>
        /// Assigns Ids 1 to n in the current list order; Ids before this call reflect the previous
        /// order.
        /// </summary>
        private void RearrangeMatchIds()
        {
            int count = 1;
            foreach (CANMatch item in Matches)
            {
                item.Id = count;
                count++;
            }
        }

        public ICommand SendMailCommand => sendMailCommand ?? (sendMailCommand = new RelayCommand(() => { SendMailAction(); }));
        public ICommand SaveFileCommand => saveFileCommand ?? (saveFileCommand = new RelayCommand(() => { SaveFileAction(); }));
        /// <summary>
        /// Writes the CAN result to a temporary file and opens a mail with it attached; any
        /// exception becomes an alert.
        /// </summary>
        private void SendMailAction()
        {
            try
            {
                // The permission check goes through the platform implementation of IFolderPath;
                // without permission only an alert is shown and nothing is written.
                if (DependencyService.Get<IFolderPath>().StoragePermissionsAllowd())
                {
                    string textFile = canResultService.GetResult();
                    string fileTemplateName = canResultService.GetNameTemplate();
                    string fileName = FilePersistence.SaveFileTemporary(textFile, fileTemplateName);
                    string mailBody = canResultService.GetCanMessageBody();
                    EmailSetup.SendMail(fileName, mailBody);
                }
                else
                {
                    BitRateCalculator.Helpers.Globals.LongAlert("Storage permissions not allowed. Allow permissions in settings/AppPermissions");
                }
            }
            catch (Exception ex)
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Exception caught in SendErrorLog: " + ex.Message);
            }
        }
        /// <summary>
        /// Prepares the result text and a file name, then lets the user confirm the name in a popup
        /// that receives the text.
        /// </summary>
        public void SaveFileAction()
        {
            if (DependencyService.Get<IFolderPath>().StoragePermissionsAllowd())
            {
                string textFile = canResultService.GetResult();
                string fileTemplateName = canResultService.GetNameTemplate();
                // A name that is already taken is replaced by one from GetAvailableFileName before
                // it is set on the shared FileName_ViewModel, which happens before the popup is
                // pushed.
                if (FileHelper.CheckIfFileNameExists(fileTemplateName))
                {
                    fileTemplateName = FileHelper.GetAvailableFileName(fileTemplateName);
                }
                SimpleIoc.Default.GetInstance<FileName_ViewModel>().FileName = fileTemplateName;
                PopupNavigation.Instance.PushAsync(new FileNameView(textFile));
            }
            else
            {
                BitRateCalculator.Helpers.Globals.LongAlert("Storage permissions not allowed. Allow permissions in settings/AppPermissions");
            }
        }

        private void SetLoadingIndicatorOn()
        {
            IsLoadingResults = true;
        }
        private void SetLoadingIndicatorOff()
        {
            IsLoadingResults = false;
        }
    }
}
