/*
 * Holds the inputs of a FlexCAN bit-rate form (rate text, unit, tolerance and exact-match flag),
 * and each setter raises a change notification for binding. The constructor resolves a
 * BitrateSeeker from the default SimpleIoc container and resets the fields to defaults.
 * CompileValues validates the entries, converts the rate to whole bits per second and writes mode,
 * 24 MHz clock, target and tolerance into that seeker. It returns false after showing an alert if
 * any step throws.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using BitRateCalculator.Helpers;
using System;
using Peak.Can.Bitrate;

namespace BitRateCalculator.Pages.FlexCAN
{
    public class Page3_FlexCAN_ViewModel : ViewModelBase
    {
        private string _txtBitRate;
        private string _cbbUnit;
        private string _txtTolerance;
        private bool _isChbExactMatchChecked;
        /// <summary>
        /// Resolved from the container; CompileValues configures it in place rather than returning
        /// settings.
        /// </summary>
        private BitrateSeeker m_seeker;
        private bool _isLoadingResults;
        public string TxtBitRate
        {
            get { return _txtBitRate; }
            set
            {
                _txtBitRate = value;
                RaisePropertyChanged(() => TxtBitRate);
            }
        }

        public string TxtTolerance
        {
            get { return _txtTolerance; }
            set
            {
                _txtTolerance = value;
                RaisePropertyChanged(() => TxtTolerance);
            }
        }

        public string CbbUnit
        {
            get { return _cbbUnit; }
            set
            {
                _cbbUnit = value;
                RaisePropertyChanged(() => CbbUnit);
            }
        }

        public bool IsChbExactMatchChecked
        {
            get { return _isChbExactMatchChecked; }
            set
            {
                _isChbExactMatchChecked = value;
                // Unchecking resets the tolerance to "0", so its notification fires before this
                // property's own.
                if (!value)
                {
                    TxtTolerance = "0";
                }
                RaisePropertyChanged(() => IsChbExactMatchChecked);
            }
        }

        public bool IsLoadingResults
        {
            get { return _isLoadingResults; }
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }

        public Page3_FlexCAN_ViewModel()
        {
            m_seeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();
            m_seeker.TargetedBitsPerSecond = 500000;
            SetToDefaults();
        }

        public bool CompileValues()
        {
            try
            {
                EntryValidation.ValidateEntry(_txtBitRate);
                if (IsChbExactMatchChecked)
                {
                    EntryValidation.ValidateToleranceRange(TxtTolerance);
                }
                // The unit factor is a power of 1000: kbit/s gives 1000, Mbit/s gives 1,000,000,
                // and any other unit gives 1 (bit/s). For example, "1.5" in Mbit/s becomes
                // 1,500,000.
                double unitFactor = Math.Pow(1000, GetIndexOfASelectedUnit());
                double bitRate = Math.Round(unitFactor * Convert.ToDouble(_txtBitRate), 6);

                // Rejects fractional rates after scaling: "0.5" in bit/s fails, while "1.5" in
                // kbit/s gives 1500 and passes.
                if (bitRate % 1 != 0)
                {
                    throw new ArgumentException("Bit rate value is outside the allowed range!");
                }

                m_seeker.Mode = BitrateType.FlexCAN;
                m_seeker.RequiredFrequencies = new ClockFrequency[] { ClockFrequency.F24MHz };
                // Rates above Int32.MaxValue, such as 3000 Mbit/s, throw an OverflowException that
                // the catch below reports.
                m_seeker.TargetedBitsPerSecond = Convert.ToInt32(bitRate);
                // Tolerance is read only when the exact-match flag is set; otherwise it is forced
                // to 0.
                m_seeker.BitrateTolerance = IsChbExactMatchChecked ? Convert.ToDouble(_txtTolerance) : 0;
                return true;
            }
            catch (Exception e)
            {
                Globals.LongAlert("Alert! " + e.Message);
                // Clears the loading flag so a busy indicator stops when compilation fails.
                IsLoadingResults = false;
                return false;
            }
        }

        /// <summary>
        /// Returns the exponent 0, 1 or 2 used as a power of 1000; any unlisted unit, null
        /// included, gives 0.
        /// </summary>
        private double GetIndexOfASelectedUnit()
        {
            double unitValue = 0.0;
            switch (_cbbUnit)
            {
                case "kbit/s":
                    unitValue = 1;
                    break;
                case "Mbit/s":
                    unitValue = 2;
                    break;
            }
            return unitValue;
        }

        public void SetToDefaults()
        {
            // Setting the flag false already sets the tolerance to "0" through its setter.
            IsChbExactMatchChecked = false;
            TxtBitRate = "500";
            TxtTolerance = "0";
            CbbUnit = "kbit/s";
        }
    }
}
