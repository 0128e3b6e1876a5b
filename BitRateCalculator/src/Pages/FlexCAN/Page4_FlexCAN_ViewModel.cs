/*
 * Holds the entry text and checkbox state for filtering FlexCAN bit-rate results by sample point,
 * time quanta count and synchronisation jump width. Each checkbox setter resets its entries to the
 * defaults when the filter is turned off. CalculateBitRateValues validates every entry and then
 * writes the checked filters and their bounds onto the BitrateSeeker resolved from SimpleIoc. It
 * returns true on success. On any exception it shows an alert, clears IsLoadingResults and returns
 * false.
 */
using BitRateCalculator.Helpers;
using BitRateCalculator.Services;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

using Peak.Can.Bitrate;

using System;

using Xamarin.Forms;


namespace BitRateCalculator.Pages.FlexCAN
{
    /// <summary>
    /// Exposes the bindable filter state for the FlexCAN page and copies it onto the bit-rate
    /// seeker on request.
    /// </summary>
    class Page4_FlexCAN_ViewModel : ViewModelBase
    {
        private bool _isSamplePointChecked = false;
        private bool _isTimeQuantaChecked = false;
        private string _txtSamplePointTo;
        private string _txtSamplePointFrom;
        private string _txtTimeQuantaFrom;
        private string _txtTimeQuantaTo;
        private bool m_isSyncronisationJumpWidthChecked = false;
        private string m_txtSyncronisationJumpWidth;

        /// <summary>
        /// CalculateBitRateValues sets this to false when validation or conversion fails.
        /// </summary>
        private bool _isLoadingResults = false;

        #region Properties
        public bool IsSamplePointChecked
        {
            get
            {
                return _isSamplePointChecked;
            }
            set
            {
                _isSamplePointChecked = value;
                // Turning the filter off puts the range back to 75 to 85. Turning it on keeps
                // whatever text is already there.
                if (_isSamplePointChecked == false)
                {
                    TxtSamplePointFrom = "75";
                    TxtSamplePointTo = "85";
                }
                RaisePropertyChanged(() => IsSamplePointChecked);
            }
        }

        public bool IsTimeQuantaChecked
        {
            get
            {
                return _isTimeQuantaChecked;
            }
            set
            {
                _isTimeQuantaChecked = value;
                // Unchecking restores the full allowed range from Globals, converted with
                // double.ToString under the current culture.
                if (_isTimeQuantaChecked == false)
                {
                    TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
                    TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
                }
                RaisePropertyChanged(() => IsTimeQuantaChecked);
            }
        }

        public string TxtSamplePointFrom
        {
            get
            {
                return _txtSamplePointFrom;
            }
            set
            {
                _txtSamplePointFrom = value;
                RaisePropertyChanged(() => TxtSamplePointFrom);
            }
        }

        public string TxtSamplePointTo
        {
            get
            {
                return _txtSamplePointTo;
            }
            set
            {
                _txtSamplePointTo = value;
                RaisePropertyChanged(() => TxtSamplePointTo);
            }
        }

        public string TxtTimeQuantaFrom
        {
            get
            {
                return _txtTimeQuantaFrom;
            }
            set
            {
                _txtTimeQuantaFrom = value;
                RaisePropertyChanged(() => TxtTimeQuantaFrom);
            }
        }

        public string TxtTimeQuantaTo
        {
            get
            {
                return _txtTimeQuantaTo;
            }
            set
            {
                _txtTimeQuantaTo = value;
                RaisePropertyChanged(() => TxtTimeQuantaTo);
            }
        }

        public bool IsSyncronisationJumpWidthChecked
        {
            get
            {
                return m_isSyncronisationJumpWidthChecked;
            }
            set
            {
                m_isSyncronisationJumpWidthChecked = value;
                // With the jump width filter off, the entry shows the largest allowed width.
                if (!value)
                {
                    TxtSyncronisationJumpWidth = MaximumSyncronisationJumpWidth.ToString();
                }
                RaisePropertyChanged(() => IsSyncronisationJumpWidthChecked);
            }
        }

        public string TxtSyncronisationJumpWidth
        {
            get
            {
                return m_txtSyncronisationJumpWidth;
            }
            set
            {
                m_txtSyncronisationJumpWidth = value;
                RaisePropertyChanged(() => TxtSyncronisationJumpWidth);
            }
        }

        public bool IsLoadingResults
        {
            get
            {
                return _isLoadingResults;
            }
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }

        /// <summary>
        /// These limits are read from Globals on every access. They serve both as the reset values
        /// and as the validation limits in CalculateBitRateValues.
        /// </summary>
        public double MinimumTimeQuanta
        {
            get { return Globals.FlexCAN_MinimumTimeQuanta; }
        }

        public double MaximumTimeQuanta
        {
            get { return Globals.FlexCAN_MaximumTimeQuanta; }
        }

        public double MinimumSyncronisationJumpWidth
        {
            get { return Globals.FlexCAN_MinimumSyncronisationJumpWidth; }
        }

        public double MaximumSyncronisationJumpWidth
        {
            get { return Globals.FlexCAN_MaximumSyncronisationJumpWidth; }
        }
        #endregion

        /// <summary>
        /// Fills every entry through SetToDefaults, so the properties are never null after
        /// construction.
        /// </summary>
        public Page4_FlexCAN_ViewModel()
        {
            SetToDefaults();
        }

        public bool CalculateBitRateValues()
        {
            // The seeker comes from the IoC container, so the settings written below stay on that
            // instance rather than on anything owned by this view model.
            BitrateSeeker bitrateSeeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();

            try
            {
                // All three entry pairs are validated whatever the checkbox state, so an invalid
                // value in an unchecked field still ends in the catch block. Any exception these
                // validators throw becomes the alert text.
                EntryValidation.ValidatePercentageEntries(_txtSamplePointFrom, _txtSamplePointTo);
                EntryValidation.ValidateTimeQuantaEntries(_txtTimeQuantaFrom, _txtTimeQuantaTo, MinimumTimeQuanta, MaximumTimeQuanta);
                EntryValidation.ValidateSynchronisationJumpWidth(TxtSyncronisationJumpWidth, MinimumSyncronisationJumpWidth, MaximumSyncronisationJumpWidth);

                // FilterBy Reset
                bitrateSeeker.FilterBy &= FilterOptions.None;

                // Filter by Sample Point
                if (IsSamplePointChecked)
                {
                    // Each checked filter ORs its own flag onto FilterBy, so several filters can
                    // be active together.
                    bitrateSeeker.FilterBy |= FilterOptions.SamplePoint;

                    // The bounds are built from the raw entry text, not from parsed numbers, and
                    // assigned to the seeker as given.
                    BoundCalculator SamplePointBounds = new BoundCalculator(TxtSamplePointFrom, TxtSamplePointTo);
                    bitrateSeeker.MinimumSamplePoint = SamplePointBounds.LowerBound;
                    bitrateSeeker.MaximumSamplePoint = SamplePointBounds.UpperBound;
                }

                // Filter by TQ (Time Quanta)
                if (IsTimeQuantaChecked)
                {
                    bitrateSeeker.FilterBy |= FilterOptions.TimeQuantumCount;

                    BoundCalculator TimeQuantaBounds = new BoundCalculator(TxtTimeQuantaFrom, TxtTimeQuantaTo);
                    // Casting a double to uint drops the fraction, so a lower bound of 8.9 becomes
                    // 8.
                    bitrateSeeker.MinimumTimeQuantumCount = (uint) TimeQuantaBounds.LowerBound;
                    bitrateSeeker.MaximumTimeQuantumCount = (uint) TimeQuantaBounds.UpperBound;
                }

                // Filter by Synchronization Jump Width
                if (IsSyncronisationJumpWidthChecked)
                {
                    bitrateSeeker.FilterBy |= FilterOptions.SynchronizationJumpWidth;
                    // Convert.ToUInt32 throws on non-numeric or out-of-range text, and that
                    // exception is caught below like a validation failure.
                    bitrateSeeker.SynchronizationJumpWidth = Convert.ToUInt32(TxtSyncronisationJumpWidth);
                }

                // True means validation passed and the seeker now carries the chosen filters.
                return true;
            }

            catch (Exception e)
            {
                // The exception message is shown to the user, prefixed with "Alert! ".
                Globals.LongAlert("Alert! " + e.Message);
                IsLoadingResults = false;
                return false;
            }
        }

        /// <summary>
        /// Setting each checkbox to false already resets its entries through the setters. The
        /// explicit assignments that follow also cover the constructor path and produce the same
        /// values.
        /// </summary>
        public void SetToDefaults()
        {
            IsSamplePointChecked = false;
            IsTimeQuantaChecked = false;
            IsSyncronisationJumpWidthChecked = false;
            TxtSamplePointFrom = "75";
            TxtSamplePointTo = "85";
            TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
            TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
            TxtSyncronisationJumpWidth = MaximumSyncronisationJumpWidth.ToString();
        }
    }
}
