/*
 * Collects optional synchronisation jump width values for the nominal and data phases and writes
 * them into the BitrateSeekerFD held by the SimpleIoc container. Unchecking a box resets its text
 * to that phase's maximum from Globals, and SetToDefaults starts with both boxes unchecked.
 * CalculateBitRateValues validates both texts first, returning false with an alert before the
 * seeker is touched. For each phase it then clears the SynchronizationJumpWidth flag when the box
 * is unchecked, or sets the flag and the parsed value when the box is checked.
 */
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight;
using Peak.Can.Bitrate;
using System;
using GalaSoft.MvvmLight.Ioc;

namespace BitRateCalculator.Pages.CANFD
{
    public class Page4_CANFD_ViewModel_3 : ViewModelBase, IRevertToDefaults
    {
        private bool m_isNominalSyncronisationJumpWidthChecked, m_isDataSyncronisationJumpWidthChecked;
        private string m_txtNominalSyncronisationJumpWidth, m_txtDataSyncronisationJumpWidth;
        private bool m_isLoadingResults;

        public bool IsLoadingResults
        {
            get { return m_isLoadingResults; }
            set
            {
                m_isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }
        public bool IsNominalSyncronisationJumpWidthChecked
        {
            get { return m_isNominalSyncronisationJumpWidthChecked; }
            set
            {
                m_isNominalSyncronisationJumpWidthChecked = value;
                if (!value)
                {
                    // Unchecking restores the arbitration maximum, which gives the unused entry a
                    // value that still falls within the validated range.
                    TxtNominalSyncronisationJumpWidth = Globals.Arbitration_MaximumSyncronisationJumpWidth.ToString();
                }

                RaisePropertyChanged(() => IsNominalSyncronisationJumpWidthChecked);
            }
        }
        public string TxtNominalSyncronisationJumpWidth
        {
            get { return m_txtNominalSyncronisationJumpWidth; }
            set
            {
                m_txtNominalSyncronisationJumpWidth = value;

                RaisePropertyChanged(() => TxtNominalSyncronisationJumpWidth);
            }
        }
        public bool IsDataSyncronisationJumpWidthChecked
        {
            get { return m_isDataSyncronisationJumpWidthChecked; }
            set
            {
                m_isDataSyncronisationJumpWidthChecked = value;
                if (!value)
                {
                    TxtDataSyncronisationJumpWidth = Globals.Data_MaximumSyncronisationJumpWidth.ToString();
                }

                RaisePropertyChanged(() => IsDataSyncronisationJumpWidthChecked);
            }
        }
        public string TxtDataSyncronisationJumpWidth
        {
            get { return m_txtDataSyncronisationJumpWidth; }
            set
            {
                m_txtDataSyncronisationJumpWidth = value;
                RaisePropertyChanged(() => TxtDataSyncronisationJumpWidth);
            }
        }
        /// <summary>
        /// Ranges passed to the validator; only the maxima are used as default text.
        /// </summary>
        public double MinimumNominalSyncronisationJumpWidth { get => Globals.Arbitration_MinimumSyncronisationJumpWidth; }
        public double MaximumNominalSyncronisationJumpWidth { get => Globals.Arbitration_MaximumSyncronisationJumpWidth; }
        public double MinimumDataSyncronisationJumpWidth { get => Globals.Data_MinimumSyncronisationJumpWidth; }
        public double MaximumDataSyncronisationJumpWidth { get => Globals.Data_MaximumSyncronisationJumpWidth; }

        public Page4_CANFD_ViewModel_3()
        {
            SetToDefaults();
        }
        public void SetToDefaults()
        {
            IsNominalSyncronisationJumpWidthChecked = false;
            IsDataSyncronisationJumpWidthChecked = false;

            TxtNominalSyncronisationJumpWidth = MaximumNominalSyncronisationJumpWidth.ToString();
            TxtDataSyncronisationJumpWidth = MaximumDataSyncronisationJumpWidth.ToString();
        }
        public bool CalculateBitRateValues()
        {
            try
            {
                // Both entries are validated whatever their checkboxes say, so an unchecked entry
                // must still hold an acceptable value, which the setter's reset supplies.
                EntryValidation.ValidateSynchronisationJumpWidth(TxtNominalSyncronisationJumpWidth, MinimumNominalSyncronisationJumpWidth, MaximumNominalSyncronisationJumpWidth);
                EntryValidation.ValidateSynchronisationJumpWidth(TxtDataSyncronisationJumpWidth, MinimumDataSyncronisationJumpWidth, MaximumDataSyncronisationJumpWidth);
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                IsLoadingResults = false;
                return false;
            }

            // Fetched only after validation succeeds, so a rejected entry leaves the shared seeker
            // unchanged.
            BitrateSeekerFD StoredBitrateSeeker = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();
            // The flag is cleared with XOR only when it is already set, so unchecking removes a
            // flag left by an earlier run. Example: ArbitrationFilterBy = Frequency |
            // SynchronizationJumpWidth with the nominal box unchecked becomes Frequency.
            if ((StoredBitrateSeeker.ArbitrationFilterBy & FilterOptions.SynchronizationJumpWidth) != FilterOptions.None)
            {
                if (IsNominalSyncronisationJumpWidthChecked == false)
                    StoredBitrateSeeker.ArbitrationFilterBy = StoredBitrateSeeker.ArbitrationFilterBy ^ FilterOptions.SynchronizationJumpWidth;
            }
            if ((StoredBitrateSeeker.DataFilterBy & FilterOptions.SynchronizationJumpWidth) != FilterOptions.None)
            {
                if (IsDataSyncronisationJumpWidthChecked == false)
                    StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy ^ FilterOptions.SynchronizationJumpWidth;
            }

            // The nominal entry maps to the arbitration fields; its text is parsed with
            // Convert.ToUInt32, so it must be a whole non-negative number.
            if (IsNominalSyncronisationJumpWidthChecked)
            {
                StoredBitrateSeeker.ArbitrationFilterBy = StoredBitrateSeeker.ArbitrationFilterBy | FilterOptions.SynchronizationJumpWidth;
                StoredBitrateSeeker.ArbitrationSynchronizationJumpWidth = Convert.ToUInt32(TxtNominalSyncronisationJumpWidth);
            }

            // The data-phase value is written only when its box is checked; otherwise
            // DataSynchronizationJumpWidth keeps whatever it held before.
            if (IsDataSyncronisationJumpWidthChecked)
            {
                StoredBitrateSeeker.DataFilterBy = StoredBitrateSeeker.DataFilterBy | FilterOptions.SynchronizationJumpWidth;
                StoredBitrateSeeker.DataSynchronizationJumpWidth = Convert.ToUInt32(TxtDataSyncronisationJumpWidth);
            }

            return true;
        }
    }
}
