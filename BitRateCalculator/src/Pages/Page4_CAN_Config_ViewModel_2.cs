/*
 * Backs the time-quanta and synchronization-jump-width options of the CAN configuration, each with
 * a checkbox that turns its filter on and a text entry. Unchecking a box resets its entry to
 * limits read from Globals, so an unused field shows the allowed values. CalculateBitrateValues
 * validates only the checked entries against those limits, then updates the BitrateSeeker shared
 * through SimpleIoc. It keeps the Frequency and SamplePoint flags and re-adds TimeQuantumCount and
 * SynchronizationJumpWidth, with their values, only for checked boxes. A validation failure raises
 * an alert, clears IsLoadingResults and returns false before the seeker is changed.
 */
using System;
using Peak.Can.Bitrate;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services;

namespace BitRateCalculator.Pages
{
    public class Page4_CAN_Config_ViewModel_2 : ViewModelBase, IRevertToDefaults
    {
        private bool _isTimeQuantaChecked;
        private string _txtTimeQuantaFrom;
        private string _txtTimeQuantaTo;

        private bool m_isSyncronisationJumpWidthChecked;
        private string m_txtSyncronisationJumpWidth;
        private bool m_isLoadingResults;

        public bool IsTimeQuantaChecked
        {
            get { return _isTimeQuantaChecked; }
            set
            {
                _isTimeQuantaChecked = value;
                // Unchecking restores the full range from MinimumTimeQuanta to MaximumTimeQuanta.
                if (!_isTimeQuantaChecked)
                {
                    TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
                    TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
                }
                RaisePropertyChanged(() => IsTimeQuantaChecked);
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

        public bool IsSyncronisationJumpWidthChecked
        {
            get { return m_isSyncronisationJumpWidthChecked; }
            set
            {
                m_isSyncronisationJumpWidthChecked = value;
                // Unchecking sets the entry to the maximum jump width, not the minimum.
                if (!m_isSyncronisationJumpWidthChecked)
                {
                    TxtSyncronisationJumpWidth = MaximumSyncronisationJumpWidth.ToString();
                }
                RaisePropertyChanged(() => IsSyncronisationJumpWidthChecked);
            }
        }

        public string TxtSyncronisationJumpWidth
        {
            get { return m_txtSyncronisationJumpWidth; }
            set
            {
                m_txtSyncronisationJumpWidth = value;
                RaisePropertyChanged(() => TxtSyncronisationJumpWidth);
            }
        }

        public bool IsLoadingResults
        {
            get { return m_isLoadingResults; }
            set
            {
                m_isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }

        /// <summary>
        /// These limits are read from Globals on each access, and they feed both the reset values
        /// in the setters and the range checks in CalculateBitrateValues.
        /// </summary>
        public double MinimumTimeQuanta { get { return Globals.Arbitration_MinimumTimeQuanta; } }
        public double MaximumTimeQuanta { get { return Globals.Arbitration_MaximumTimeQuanta; } }
        public double MinimumSyncronisationJumpWidth { get { return Globals.Arbitration_MinimumSyncronisationJumpWidth; } }
        public double MaximumSyncronisationJumpWidth { get { return Globals.Arbitration_MaximumSyncronisationJumpWidth; } }

        public Page4_CAN_Config_ViewModel_2()
        {
            SetToDefaults();
        }

        public void SetToDefaults()
        {
            // Setting each checkbox to false already resets its entries through the setter, so the
            // assignments that follow write the same values again.
            IsTimeQuantaChecked = false;
            TxtTimeQuantaFrom = MinimumTimeQuanta.ToString();
            TxtTimeQuantaTo = MaximumTimeQuanta.ToString();
            IsSyncronisationJumpWidthChecked = false;
            TxtSyncronisationJumpWidth = MaximumSyncronisationJumpWidth.ToString();
        }

        public bool CalculateBitrateValues()
        {
            try
            {
                // Unchecked entries are not validated because their values are never sent to the
                // seeker.
                if (IsTimeQuantaChecked)
                {
                    EntryValidation.ValidateTimeQuantaEntries(TxtTimeQuantaFrom, TxtTimeQuantaTo, MinimumTimeQuanta, MaximumTimeQuanta);
                }

                if (IsSyncronisationJumpWidthChecked)
                {
                    EntryValidation.ValidateSynchronisationJumpWidth(TxtSyncronisationJumpWidth, MinimumSyncronisationJumpWidth, MaximumSyncronisationJumpWidth);
                }
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                IsLoadingResults = false;
                return false;
            }

            BitrateSeeker instance = SimpleIoc.Default.GetInstance<BitrateSeeker>();

            // Keeps only the Frequency and SamplePoint flags set elsewhere and clears this
            // page's flags, so each checkbox below alone decides whether its filter is on.
            instance.FilterBy &= FilterOptions.Frequency | FilterOptions.SamplePoint;

            if (IsTimeQuantaChecked)
            {
                instance.FilterBy |= FilterOptions.TimeQuantumCount;
                // Lower and upper bounds come from BoundCalculator over the two texts, the same
                // helper the sample-point range uses.
                BoundCalculator timeQuantaBounds = new BoundCalculator(TxtTimeQuantaFrom, TxtTimeQuantaTo);
                instance.MinimumTimeQuantumCount = (uint)timeQuantaBounds.LowerBound;
                instance.MaximumTimeQuantumCount = (uint)timeQuantaBounds.UpperBound;
            }

            if (IsSyncronisationJumpWidthChecked)
            {
                instance.FilterBy |= FilterOptions.SynchronizationJumpWidth;
                // Only reached when the box is checked, so this text has already passed
                // ValidateSynchronisationJumpWidth.
                instance.SynchronizationJumpWidth = Convert.ToUInt32(TxtSyncronisationJumpWidth);
            }

            // Only the seeker's filter settings have changed at this point; no search is run here.
            return true;
        }
    }
}
