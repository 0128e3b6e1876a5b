/*
 * Holds the bit-rate entry, its unit and an optional tolerance for the CAN configuration page, and
 * CompileValues turns them into a whole number of bits per second for the BitrateSeeker taken from
 * the SimpleIoc container. The property setters store values and raise change notifications for
 * binding, and the unit string picks a power of 1000 that scales the entered number. CompileValues
 * also sets flexible mode and the tolerance on the seeker. Any validation or conversion failure is
 * reported through Globals.LongAlert and makes CompileValues return false.
 */
using System;
using Peak.Can.Bitrate;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using BitRateCalculator.Helpers;
using System.Dynamic;
using System.Linq.Expressions;

namespace BitRateCalculator.Pages
{
    public class Page3_CAN_Config_ViewModel : ViewModelBase, IRevertToDefaults
    {
        private string _txtBitRate;
        private string _cbbUnit;
        private string _txtTolerance;
        private bool _isChbExactMatchChecked;
        private bool _isLoadingResults;

        /// <summary>
        /// Seeker from the container, fetched once in the constructor and written again by each
        /// successful CompileValues.
        /// </summary>
        private readonly BitrateSeeker m_seeker;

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
                // Turning exact match off resets the tolerance text to 0, and CompileValues then
                // sends a tolerance of 0 whatever the text holds.
                if (!_isChbExactMatchChecked)
                {
                    TxtTolerance = 0.ToString();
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


        public Page3_CAN_Config_ViewModel()
        {
            // Defaults are applied first; SetToDefaults touches only the bound properties, so
            // m_seeker is not needed yet.
            SetToDefaults();

            m_seeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();

            // Matches the default entry of 500 kbit/s, so the seeker has a target before
            // CompileValues first runs.
            m_seeker.TargetedBitsPerSecond = 500000;
        }

        public bool CompileValues()
        {
            try
            {
                EntryValidation.ValidateEntry(_txtBitRate);
                
                if (IsChbExactMatchChecked)
                {
                    // The tolerance text is checked only when exact match is on, because otherwise
                    // 0 is sent instead.
                    EntryValidation.ValidateToleranceRange(TxtTolerance);
                }                

                // The unit exponent scales the entry: 500 with kbit/s gives 1000^1 × 500 = 500000,
                // and 1.5 with Mbit/s gives 1500000; rounding to six decimals strips
                // floating-point noise before the whole-number check.
                double bitsPerSecond = Math.Round(Math.Pow(1000, GetIndexOfASelectedUnit()) * Convert.ToDouble(_txtBitRate), 6);

                // A rate that is still fractional after scaling is rejected, for example 0.0005
                // kbit/s, which gives 0.5 bit/s.
                if(bitsPerSecond % 1 != 0)
                {
                    throw new ArgumentException("Bit rate value is outside the allowed range!");
                }

                m_seeker.Mode = BitrateType.Flexible;
                // Convert.ToInt32 throws OverflowException past the int range, for example 3000
                // Mbit/s = 3000000000, and the catch below turns that into an alert.
                m_seeker.TargetedBitsPerSecond = Convert.ToInt32(bitsPerSecond);
                m_seeker.BitrateTolerance = IsChbExactMatchChecked ? Convert.ToDouble(_txtTolerance) : 0;

                return true;
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                // Clears the bound loading flag so it does not stay set after a failed attempt.
                IsLoadingResults = false;
                return false;
            }
        }

        public void SetToDefaults()
        {
            IsChbExactMatchChecked = false;           
            TxtBitRate = 500.ToString();
            TxtTolerance = 0.ToString();
            CbbUnit = "kbit/s";
        }

        private double GetIndexOfASelectedUnit()
        {
            // Any unit other than kbit/s or Mbit/s, null included, leaves the exponent at 0, so
            // the entry is taken as plain bit/s (1000^0 = 1).
            double exp = 0;
            switch (_cbbUnit)
            {
                case "kbit/s": exp = 1; break;
                case "Mbit/s": exp = 2; break;
                default: break;
            }

            return exp;
        }        
               
    }
}
