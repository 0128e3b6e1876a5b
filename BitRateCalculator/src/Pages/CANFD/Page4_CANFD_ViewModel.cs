/*
 * Collects the arbitration-phase settings for a CAN FD bitrate search and writes them into the
 * BitrateSeekerFD taken from the SimpleIoc container. Frequency tiles are toggled through
 * SelectedFrequencyItem. Once any tile is chosen, at least one stays selected, and each changed
 * tile is redrawn by reinserting it into AvailableFrequencies on the main thread. CompileValues
 * first clears both the arbitration and the data filter flags. It then adds the frequency filter
 * and, when their checkboxes are on, the validated sample-point and time-quanta ranges. Because it
 * clears the data flags, it has to run before the other pages add their data-phase flags to the
 * same seeker. A validation exception is shown as an alert and makes the call return false.
 */
using Peak.Can.Bitrate;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services;
using GalaSoft.MvvmLight.Ioc;

namespace BitRateCalculator.Pages.CANFD
{
    public class Page4_CANFD_ViewModel : ViewModelBase, IRevertToDefaults
    {
        private bool _isSamplePointChecked, _isTimeQuantaChecked;
        private string _txtSamplePointTo, _txtSamplePointFrom, _txtTimeQuantaFrom, _txtTimeQuantaTo;
        private ChbFrequencyOperator.ChbFrequency _selectedFrequencyItem = null;

        public ObservableCollection<ChbFrequencyOperator.ChbFrequency> AvailableFrequencies { get; set; }
        /// <summary>
        /// The setter accepts only non-null items whose isEnabledForSelection is true. Each
        /// accepted assignment flips that item's isSelected, so tapping the same tile twice selects
        /// it and then deselects it.
        /// </summary>
        public ChbFrequencyOperator.ChbFrequency SelectedFrequencyItem       //Can listen for new selection
        {
            get { return _selectedFrequencyItem; }
            set
            {
                if (value != null && value.isEnabledForSelection)                  //Only capture if enabled for selection
                {
                    _selectedFrequencyItem = value;
                    _selectedFrequencyItem.isSelected = !_selectedFrequencyItem.isSelected;
                RaisePropertyChanged(() => SelectedFrequencyItem);
                    // The tile is reinserted first so the bound list redraws it, then the enabled
                    // flags of all selected tiles are recomputed.
                    UpdateAnObservableCollection(_selectedFrequencyItem);
                    SetFrequencySelectionStatus();
                }
            }
        }
        /// <summary>
        /// Keeps the last selected tile from being deselected. With exactly one tile selected, that
        /// tile is disabled; with two or more, any disabled ones are enabled again; with none,
        /// nothing changes. Example: A alone is selected and disabled; tapping B gives two
        /// selected, so A is enabled again; tapping A then leaves B alone, so B is disabled.
        /// </summary>
        private void SetFrequencySelectionStatus()
        {
            // Deferred query: Count and ElementAt each re-run the filter over the current
            // collection.
            var selectedFrequencies = AvailableFrequencies.Where(x => x.isSelected);
            if (selectedFrequencies.Count() == 1)     //If 1 is selected we don't want to let it let deselected
            {
                selectedFrequencies.ElementAt(0).isEnabledForSelection = false;
                UpdateAnObservableCollection(selectedFrequencies.ElementAt(0));
            }
            else
            {
                foreach (ChbFrequencyOperator.ChbFrequency item in selectedFrequencies)
                {
                    if (item.isEnabledForSelection == false)
                    {
                        item.isEnabledForSelection = true;
                        UpdateAnObservableCollection(item);
                    }
                }
            }
            // Assigning null goes through the setter, which ignores null, so this assignment
            // causes no toggle and no refresh.
            SelectedFrequencyItem = null;
        }

        public bool IsSamplePointChecked
        {
            get { return _isSamplePointChecked; }
            set
            {
                _isSamplePointChecked = value;

                if (!_isSamplePointChecked)
                {
                    // Unchecking puts the range back to its defaults, so checking again later
                    // starts from 75 to 85 rather than an old custom range.
                    TxtSamplePointFrom = "75";
                    TxtSamplePointTo = "85";
                }
                RaisePropertyChanged(() => IsSamplePointChecked);
            }
        }
        public bool IsTimeQuantaChecked
        {
            get { return _isTimeQuantaChecked; }
            set
            {
                _isTimeQuantaChecked = value;

                if (!_isTimeQuantaChecked)
                {
                    // Unchecking restores the full arbitration range from Globals.
                    TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
                    TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
                }
                RaisePropertyChanged(() => IsTimeQuantaChecked);
            }
        }
        public string TxtSamplePointFrom
        {
            get { return _txtSamplePointFrom; }
            set
            {
                _txtSamplePointFrom = value;
                RaisePropertyChanged(() => TxtSamplePointFrom);
            }
        }
        public string TxtSamplePointTo
        {
            get { return _txtSamplePointTo; }
            set
            {
                _txtSamplePointTo = value;
                RaisePropertyChanged(() => TxtSamplePointTo);
            }
        }
        public string TxtTimeQuantaFrom
        {
            get { return _txtTimeQuantaFrom; }
            set
            {
                _txtTimeQuantaFrom = value;
                RaisePropertyChanged(() => TxtTimeQuantaFrom);
            }
        }
        public string TxtTimeQuantaTo
        {
            get { return _txtTimeQuantaTo; }
            set
            {
                _txtTimeQuantaTo = value;
                RaisePropertyChanged(() => TxtTimeQuantaTo);
            }
        }

        bool _isLoadingResults = false;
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
        /// These bounds serve both as the default text and as the allowed range passed to the
        /// time-quanta validator.
        /// </summary>
        public double MinimumTimeQuanta { get => Globals.Arbitration_MinimumTimeQuanta; }
        public double MaximumTimeQuanta { get => Globals.Arbitration_MaximumTimeQuanta; }

        private BitrateSeekerFD m_seekerFD;
        private readonly String isSelectedSymbol = Char.ConvertFromUtf32(2611);

        public Page4_CANFD_ViewModel()
        {
            // The seeker comes from the SimpleIoc container, which the other CAN FD pages also ask
            // for this type, so all pages write into one shared configuration.
            m_seekerFD = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();
            AvailableFrequencies = new ObservableCollection<ChbFrequencyOperator.ChbFrequency>(ChbFrequencyOperator.AllAvailableFrequencies);

            SetToDefaults();
        }
        public bool CompileValues()
        {
            // Both filters restart from None on every call. This drops flags left by earlier runs,
            // including data-phase flags set by other pages.
            m_seekerFD.ArbitrationFilterBy = FilterOptions.None;
            m_seekerFD.DataFilterBy = FilterOptions.None;

            // The checks run in order. If one throws, the flags already added by the earlier
            // checks stay on the seeker.
            try
            {
                CheckFrequencyValues();
                CheckSamplePiontValues();
                CheckTimeQuantaValues();

                return true;
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                // Clears the loading indicator so the page does not stay busy after a rejected
                // entry.
                IsLoadingResults = false;
                return false;
            }
        }
        private void CheckFrequencyValues()
        {
            // Only tiles whose isSelected is true are turned into ClockFrequency values.
            ClockFrequency[] clocks = ChbFrequencyOperator.GetRequiredFrequencies(AvailableFrequencies.Where( x => (x.isSelected == true)).ToList());
            // With nothing selected, the search falls back to 80 MHz instead of running with an
            // empty frequency list.
            if (clocks.Length == 0)
            {
                clocks = new ClockFrequency[] { ClockFrequency.F80MHz };
            }

            m_seekerFD.TargetedFrequencies = clocks;
            // The frequency filter is switched on for both the arbitration and the data phase on
            // every successful pass.
            m_seekerFD.ArbitrationFilterBy |= FilterOptions.Frequency;
            m_seekerFD.DataFilterBy |= FilterOptions.Frequency;
        }
        private void CheckSamplePiontValues()
        {
            if (_isSamplePointChecked)
            {
                // Validation runs before any seeker field changes, so a rejected range leaves the
                // sample-point limits as they were.
                EntryValidation.ValidatePercentageEntries(_txtSamplePointFrom, _txtSamplePointTo);

                m_seekerFD.ArbitrationFilterBy |= FilterOptions.SamplePoint;
                m_seekerFD.ArbitrationMinimumSamplePoint = Convert.ToDouble(_txtSamplePointFrom);
                m_seekerFD.ArbitrationMaximumSamplePoint = Convert.ToDouble(_txtSamplePointTo);
            }
        }
        private void CheckTimeQuantaValues()
        {
            if (_isTimeQuantaChecked)
            {
                // The entries are checked against the arbitration minimum and maximum before the
                // texts are parsed as unsigned integers.
                EntryValidation.ValidateTimeQuantaEntries(_txtTimeQuantaFrom, _txtTimeQuantaTo, MinimumTimeQuanta, MaximumTimeQuanta);

                m_seekerFD.ArbitrationFilterBy |= FilterOptions.TimeQuantumCount;
                m_seekerFD.ArbitrationMinimumQuantumCount = Convert.ToUInt32(_txtTimeQuantaFrom);
                m_seekerFD.ArbitrationMaximumQuantumCount = Convert.ToUInt32(_txtTimeQuantaTo);
            }
        }

        public void SetToDefaults()
        {
            // Unchecking through the setters already resets the texts; the assignments below write
            // the same values again.
            IsSamplePointChecked = false;
            IsTimeQuantaChecked = false;

            TxtSamplePointFrom = "75";
            TxtSamplePointTo = "85";
            TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
            TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
            // The list is rebuilt from ChbFrequencyOperator.AllAvailableFrequencies. The property
            // raises no notification of its own, so the explicit raise below makes the bindings
            // pick up the new collection.
            AvailableFrequencies = new ObservableCollection<ChbFrequencyOperator.ChbFrequency>(ChbFrequencyOperator.AllAvailableFrequencies);
            RaisePropertyChanged(() => AvailableFrequencies);
        }
        /// <summary>
        /// Removing and reinserting the item at the same index makes the ObservableCollection raise
        /// change events, so the bound view redraws that tile with its new flags. The work is
        /// queued on the main thread, and the index is looked up only when it runs.
        /// </summary>
        private void UpdateAnObservableCollection(ChbFrequencyOperator.ChbFrequency frequency)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                int index = AvailableFrequencies.IndexOf(frequency);
                AvailableFrequencies.RemoveAt(index);
                AvailableFrequencies.Insert(index, frequency);
            });
        }
    }
}
