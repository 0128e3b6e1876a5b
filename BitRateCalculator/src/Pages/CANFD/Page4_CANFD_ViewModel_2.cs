/*
 * Collects the data-phase sample-point and time-quanta ranges and the shared-prescaler choice, and
 * writes them into the BitrateSeekerFD held by the SimpleIoc container. The checkbox setters reset
 * each range to its defaults when unchecked, and SetToDefaults starts with both boxes unchecked
 * and the shared prescaler on. CalculateBitRateValues validates both ranges, then clears or sets
 * only the SamplePoint and TimeQuantumCount bits of DataFilterBy. Other flags, such as the
 * frequency filter added by the arbitration page, are left as they are. Any exception becomes an
 * alert and a false result.
 */
using Peak.Can.Bitrate;
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services;

namespace BitRateCalculator.Pages.CANFD
{
    public class Page4_CANFD_ViewModel_2 : ViewModelBase, IRevertToDefaults
    {
        private bool _isSamplePointChecked;
        private string _txtSamplePointFrom;
        private string _txtSamplePointTo;

        private bool _isTimeQuantaChecked;
        private string _txtTimeQuantaFrom;
        private string _txtTimeQuantaTo;
        private bool _chbSamePrescaler;

        public Page4_CANFD_ViewModel_2()
        {
            SetToDefaults();
        }
        public bool IsSamplePointChecked
        {
            get { return _isSamplePointChecked; }
            set
            {
                _isSamplePointChecked = value;

                if (!_isSamplePointChecked)
                {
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
                    // Resets to the full data-phase range, which comes from different Globals
                    // values than the arbitration range on the first page.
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
        public bool ChbSamePrescaler
        {
            get { return _chbSamePrescaler; }
            set
            {
                _chbSamePrescaler = value;
                RaisePropertyChanged(() => ChbSamePrescaler);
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
        /// Data-phase bounds from Globals, used for the default text and as the validator's allowed
        /// range.
        /// </summary>
        public double MinimumTimeQuanta { get => Globals.Data_MinimumTimeQuanta; }
        public double MaximumTimeQuanta { get => Globals.Data_MaximumTimeQuanta; }

        public bool CalculateBitRateValues()
        {
            // Fetched from the container on each call; this is the same seeker the arbitration
            // page fills.
            BitrateSeekerFD StoredBitrateSeeker = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();

            try
            {
                // Both ranges are validated even when their boxes are unchecked; an unchecked box
                // holds the defaults written by its setter.
                EntryValidation.ValidatePercentageEntries(_txtSamplePointFrom, _txtSamplePointTo);
                EntryValidation.ValidateTimeQuantaEntries(_txtTimeQuantaFrom, _txtTimeQuantaTo, MinimumTimeQuanta, MaximumTimeQuanta);

                // XOR is applied only after confirming the bit is set, so here it can only clear
                // the flag. Example: DataFilterBy = Frequency | SamplePoint with the box unchecked
                // becomes Frequency.
                if((StoredBitrateSeeker.DataFilterBy & FilterOptions.SamplePoint) != FilterOptions.None)
                {
                    if(IsSamplePointChecked == false)
                        StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy ^ FilterOptions.SamplePoint;
                }
                if((StoredBitrateSeeker.DataFilterBy & FilterOptions.TimeQuantumCount) != FilterOptions.None)
                {
                    if(IsTimeQuantaChecked == false)
                        StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy ^ FilterOptions.TimeQuantumCount;
                }

                // OR leaves an already-set flag unchanged, so re-running with the box still
                // checked only refreshes the limits.
                if (IsSamplePointChecked)
                {
                    StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy | FilterOptions.SamplePoint;
                    BoundCalculator bounds = new BoundCalculator(TxtSamplePointFrom, TxtSamplePointTo);
                    StoredBitrateSeeker.DataMinimumSamplePoint = bounds.LowerBound;
                    StoredBitrateSeeker.DataMaximumSamplePoint = bounds.UpperBound;
                }

                if (IsTimeQuantaChecked)
                {
                    StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy | FilterOptions.TimeQuantumCount;
                    BoundCalculator bounds = new BoundCalculator(TxtTimeQuantaFrom, TxtTimeQuantaTo);
                    StoredBitrateSeeker.DataMinimumQuantumCount = (uint)bounds.LowerBound;
                    StoredBitrateSeeker.DataMaximumQuantumCount = (uint)bounds.UpperBound;
                }

                // Written on every successful call, whichever range boxes are checked.
                StoredBitrateSeeker.UseArbitrationPrescalerAsDataPrescaler = ChbSamePrescaler;

                return true;
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                IsLoadingResults = false;
                return false;
            }
        }
        public void SetToDefaults()
        {
            IsSamplePointChecked = false;
            IsTimeQuantaChecked = false;

            TxtSamplePointFrom = "75";
            TxtSamplePointTo = "85";
            TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
            TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
            ChbSamePrescaler = true;
        }
    }
}
