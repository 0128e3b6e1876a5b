/*
 * A view model for an SJA1000 bit-rate entry form: it holds the bit-rate text, unit, tolerance and
 * exact-match checkbox as bound properties that raise change notifications. The constructor
 * applies defaults and takes the BitrateSeeker from the SimpleIoc container. CompileValues
 * validates the entries, turns text plus unit into bits per second, and writes mode, clock, target
 * and tolerance to the seeker. It returns false after showing an alert on any failure, and true
 * only once every seeker setting has been written.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using BitRateCalculator.Helpers;
using Peak.Can.Bitrate;

namespace BitRateCalculator.Pages.SJA
{
    public class Page3_SJA1000_ViewModel : ViewModelBase
    {
        private String _txtBitRate;
        private String _cbbUnit;
        private String _txtTolerance;
        private Boolean _isChbExactMatchChecked;
        /// <summary>
        /// Resolved from SimpleIoc.Default, so settings written here reach any other code resolving
        /// the same default instance.
        /// </summary>
        private BitrateSeeker m_seeker;
        /// <summary>
        /// This class sets it only to false, and only when CompileValues fails.
        /// </summary>
        private Boolean _isLoadingResults;

        public String TxtBitRate
        {
            set
            {
                _txtBitRate = value;
                RaisePropertyChanged(() => TxtBitRate);
            }
            get
            {
                return _txtBitRate;
            }
        }

        public String TxtTolerance
        {
            set
            {
                _txtTolerance = value;
                RaisePropertyChanged(() => TxtTolerance);
            }
            get
            {
                return _txtTolerance;
            }
        }

        public String CbbUnit
        {
            set
            {
                _cbbUnit = value;
                RaisePropertyChanged(() => CbbUnit);
            }
            get
            {
                return _cbbUnit;
            }
        }

        public Boolean IsChbExactMatchChecked
        {
            set
            {
                _isChbExactMatchChecked = value;
                // Unchecking resets the tolerance to "0". CompileValues then ignores the text and
                // passes 0.
                if (!value)
                {
                    TxtTolerance = "0";
                }
                RaisePropertyChanged(() => IsChbExactMatchChecked);
            }
            get
            {
                return _isChbExactMatchChecked;
            }
        }

        public Boolean IsLoadingResults
        {
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
            get
            {
                return _isLoadingResults;
            }
        }

        public Page3_SJA1000_ViewModel()
        {
            SetToDefaults();
            m_seeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();
            // This matches the defaults of 500 kbit/s.
            m_seeker.TargetedBitsPerSecond = 500000;
        }

        /// <summary>
        /// If a later step throws, earlier seeker settings stay applied. For example, an
        /// overflowing rate leaves Mode and RequiredFrequencies already set.
        /// </summary>
        public Boolean CompileValues()
        {
            try
            {
                EntryValidation.ValidateEntry(_txtBitRate);
                // The tolerance is range-checked only when the box is checked, because only then
                // is it passed to the seeker.
                if (IsChbExactMatchChecked)
                {
                    EntryValidation.ValidateToleranceRange(TxtTolerance);
                }
                // For example, "2" with "Mbit/s" gives index 2 and 2000000 bit/s. Rounding to 6
                // decimals keeps tiny floating-point error in the product from tripping the
                // fractional check.
                double index = GetIndexOfASelectedUnit();
                // The unit index is used as a power of 1000. For example, "500" with "kbit/s"
                // gives 1000^1 × 500 = 500000 bit/s.
                double bitsPerSeccond = Math.Round(Math.Pow(1000, index) * Convert.ToDouble(_txtBitRate), 6);
                // Fractional bit rates are rejected here. Otherwise Convert.ToInt32 would silently
                // round them, so "1.0005" kbit/s (1000.5) must fail.
                if (bitsPerSeccond % 1 != 0)
                {
                    // Fractional results get the same message as out-of-range input.
                    throw new ArgumentException("Bit rate value is outside the allowed range!");
                }
                // Mode and the single 8 MHz clock are fixed regardless of the user's input.
                m_seeker.Mode = BitrateType.BTR0BTR1;
                m_seeker.RequiredFrequencies = new ClockFrequency[] { ClockFrequency.F8MHz };
                // Results above Int32.MaxValue throw OverflowException, which the catch below
                // reports.
                m_seeker.TargetedBitsPerSecond = Convert.ToInt32(bitsPerSeccond);
                m_seeker.BitrateTolerance = IsChbExactMatchChecked ? Convert.ToDouble(_txtTolerance) : 0;
                return true;
            } catch (Exception be)
            {
                // Every caught exception, whether from validation, conversion or the seeker,
                // surfaces only as this alert text.
                Globals.LongAlert("Alert! " + be.Message);
                // Clearing the flag ends the loading state so the page does not stay busy after a
                // rejected entry.
                IsLoadingResults = false;
                return false;
            }
        }

        private double GetIndexOfASelectedUnit()
        {
            // Unknown or null units leave the multiplier at 1000^0 = 1.
            double index = 0;
            // Any unit other than these two maps to 0, which is treated as plain bit/s.
            switch (_cbbUnit)
            {
                case "kbit/s":
                    index = 1;
                    break;
                case "Mbit/s":
                    index = 2;
                    break;
            }
            return index;
        }

        public void SetToDefaults()
        {
            IsChbExactMatchChecked = false;
            // Together with CbbUnit this gives 500 × 1000 = 500000 bit/s, the constructor's seeker
            // target.
            TxtBitRate = "500";
            TxtTolerance = "0";
            CbbUnit = "kbit/s";
        }
    }
}
