/*
 * Backs a CAN FD bit rate page: bound text, unit and checkbox properties hold the user's nominal
 * and data bit rates and tolerances as raw strings. The constructor resolves a BitrateSeekerFD
 * from SimpleIoc, seeds its targets, and resets the fields. CompileValues must run before the
 * seeker is used. It validates the strings, scales them to integer bits per second and writes
 * targets and tolerances onto the seeker. On any failure it shows an alert, clears
 * IsLoadingResults and returns false.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Peak.Can.Bitrate;
using BitRateCalculator.Helpers;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Plugin.Messaging;

namespace BitRateCalculator.Pages.CANFD
{
    public class Page3_CANFD_ViewModel : ViewModelBase, IRevertToDefaults
    {
        private string _cbbUnitNominal, _txtNominalBitRate, _txtDataBitRate, _cbbUnitData;
        private string _txtDataTolerance, _txtNominalTolerance;
        private bool _isChbExactNominalMatchChecked, _isChbExactDataMatchChecked;

        /// <summary>
        /// The container's default instance, so values written here are visible to any other code
        /// resolving the same type.
        /// </summary>
        BitrateSeekerFD m_seekerFD;


        public string CbbUnitNominal
        {
            get => _cbbUnitNominal;
            set { _cbbUnitNominal = value; RaisePropertyChanged<string>(() => CbbUnitNominal);  }
        }

        public string TxtNominalBitRate
        {
            get => _txtNominalBitRate;
            set { _txtNominalBitRate = value; RaisePropertyChanged<string>(() => TxtNominalBitRate); }
        }

        public string TxtDataBitRate
        {
            get => _txtDataBitRate;
            set { _txtDataBitRate = value; RaisePropertyChanged(()=> TxtDataBitRate); }
        }

        public string CbbUnitData
        {
            get => _cbbUnitData;
            set { _cbbUnitData = value; RaisePropertyChanged<string>(() => CbbUnitData); }
        }

        public string TxtNominalTolerance
        {
            get => _txtNominalTolerance;
            set { _txtNominalTolerance = value; RaisePropertyChanged<string>(() => TxtNominalTolerance); }
        }

        public string TxtDataTolerance
        {
            get => _txtDataTolerance;
            set { _txtDataTolerance = value; RaisePropertyChanged<string>(() => TxtDataTolerance); }
        }

        public bool IsChbExactNominalMatchChecked
        {
            get => _isChbExactNominalMatchChecked;
            set
            {
                _isChbExactNominalMatchChecked = value;
                // Unchecking resets the tolerance text to "0"; CompileValues only reads the
                // tolerance while this flag is true.
                if (!value)
                {
                    TxtNominalTolerance = "0";
                }
                RaisePropertyChanged<bool>(() => IsChbExactNominalMatchChecked);


            }
        }

        public bool IsChbExactDataMatchChecked
        {
            get => _isChbExactDataMatchChecked;
            set
            {
                _isChbExactDataMatchChecked = value;
                if (!value)
                {
                    TxtDataTolerance = "0";
                }
                RaisePropertyChanged<bool>(() => IsChbExactDataMatchChecked);

            }
        }

        bool _isLoadingResults;
        public bool IsLoadingResults
        {
            get => _isLoadingResults;
            set { _isLoadingResults = value; RaisePropertyChanged<bool>(() => IsLoadingResults); }
        }
  

        /// <summary>
        /// The seeker is seeded directly because SetToDefaults only changes the bound strings, not
        /// the seeker.
        /// </summary>
        public Page3_CANFD_ViewModel()
        {
            m_seekerFD = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();
            m_seekerFD.TargetedArbitrationBitsPerSecond = 500000;
            m_seekerFD.TargetedDataBitsPerSecond = 2000000;

            SetToDefaults();
        }

        public bool CompileValues()
        {
            try
            {
                EntryValidation.ValidateEntry(_txtNominalBitRate);
                EntryValidation.ValidateEntry(_txtDataBitRate);

                if (IsChbExactNominalMatchChecked)
                {
                    EntryValidation.ValidateToleranceRange(TxtNominalTolerance);
                }

                if (IsChbExactDataMatchChecked)
                {
                    EntryValidation.ValidateToleranceRange(TxtDataTolerance);
                }

                // The unit index is a power of 1000, e.g. "500" with kbit/s gives 1000^1 × 500 =
                // 500000. Rounding to 6 decimals absorbs floating-point error in inputs such as
                // "2.1" Mbit/s.
                double val = Math.Round(Math.Pow(1000, GetIndexOfASelectedUnit(_cbbUnitNominal)) * Convert.ToDouble(_txtNominalBitRate), 6);

                // A fractional result means the entry is finer than 1 bit/s, e.g. "1.0005" kbit/s
                // gives 1000.5 and is rejected.
                if (val % 1 != 0)
                {
                    throw (new ArgumentException("Nominal bit rate value is outside the allowed range!"));
                }

                // Convert.ToInt32 throws OverflowException above Int32.MaxValue, which the catch
                // below turns into an alert. The arbitration target is already written if the data
                // rate fails afterwards.
                m_seekerFD.TargetedArbitrationBitsPerSecond = Convert.ToInt32(val);



                val = Math.Round(Math.Pow(1000, GetIndexOfASelectedUnit(_cbbUnitData)) * Convert.ToDouble(_txtDataBitRate), 6);

                if (val % 1 != 0)
                {
                    throw (new ArgumentException("Data bit rate value is outside the allowed range!"));
                }

                m_seekerFD.TargetedDataBitsPerSecond = Convert.ToInt32(val);



                // Tolerances are passed on only when their checkbox is set; otherwise the seeker
                // gets 0.
                m_seekerFD.ArbitrationBitrateTolerance = _isChbExactNominalMatchChecked ? Convert.ToDouble(_txtNominalTolerance) : 0;
                m_seekerFD.DataBitrateTolerance = _isChbExactDataMatchChecked ? Convert.ToDouble(_txtDataTolerance) : 0;


                return true;
            }

            catch (Exception e)
            {
                // Any validation, parse or overflow exception ends here. Clearing IsLoadingResults
                // keeps a loading indicator from staying on after a rejected entry.
                Globals.LongAlert("Alert! " + e.Message);
                IsLoadingResults = false;
                return false;
            }
        }

        public void SetToDefaults()
        {
            CbbUnitNominal = "kbit/s";
            CbbUnitData = "Mbit/s";
            TxtNominalBitRate = "500";
            TxtDataBitRate = "2";
            TxtNominalTolerance = "0";
            TxtDataTolerance = "0";
            // Setting the flags false last also runs their setters, which write "0" to both
            // tolerances again.
            IsChbExactNominalMatchChecked = false;
            IsChbExactDataMatchChecked = false;
        }

        /// <summary>
        /// Returns the exponent used with 1000 in CompileValues. Any unlisted unit, including null,
        /// falls to default and yields 0, so the entry is taken as plain bit/s.
        /// </summary>
        double GetIndexOfASelectedUnit(string unit)
        {
            double retVal = 0;
            switch (unit)
            {
                case "kbit/s":
                    retVal = 1;
                    break;
                case "Mbit/s":
                    retVal = 2;
                    break;
                default:
                    break;
            }

            return retVal;
        }
    }
}
