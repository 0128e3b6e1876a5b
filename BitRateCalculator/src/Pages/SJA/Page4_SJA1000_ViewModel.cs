/*
 * Holds the state for one filter page: on/off switches and text for a sample point range, a time
 * quanta range and a synchronisation jump width. Unchecking a switch refills its text with a
 * default: 75 to 85 for sample point, or the Globals limits. CalculateBitRateValues validates all
 * the text, then copies the checked filters onto the BitrateSeeker that SimpleIoc supplies. It
 * returns true on success. On an exception it shows an alert, clears IsLoadingResults and returns
 * false. The constructor calls SetToDefaults, so every text field starts filled.
 */
using System;
using BitRateCalculator.Services;
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Peak.Can.Bitrate;

namespace BitRateCalculator.Pages.SJA
{
	public class Page4_SJA1000_ViewModel:ViewModelBase
	{
		private bool _isSamplePointChecked;
		private bool _isTimeQuantaChecked;
		private string _txtSamplePointTo;
		private string _txtSamplePointFrom;
		private string _txtTimeQuantaFrom;
		private string _txtTimeQuantaTo;
		private bool m_isSyncronisationJumpWidthChecked;
		private string m_txtSyncronisationJumpWidth;
		private bool _isLoadingResults;

		public bool IsSamplePointChecked
		{
			get { return _isSamplePointChecked; }
			set
			{
				// The field is stored first. Unchecking then refills the range with 75 to 85, so
				// the greyed-out fields still hold a valid range. Checking keeps whatever text is
				// already there.
				_isSamplePointChecked = value;
				//Defaulting values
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
				// Unchecking restores the widest allowed range, written as the text of the two
				// Globals limits.
				_isTimeQuantaChecked = value;
				//Default To Extremes
				if (!_isTimeQuantaChecked)
				{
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

		public bool IsSyncronisationJumpWidthChecked
		{
			get
			{
				return m_isSyncronisationJumpWidthChecked;
			}
			set
			{
				m_isSyncronisationJumpWidthChecked = value;
				// Unchecking resets the width text to the largest allowed value.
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
			get { return _isLoadingResults; }
			set
			{
				_isLoadingResults = value;
				RaisePropertyChanged(() => IsLoadingResults);
			}
		}
		/// <summary>
		/// These four limits are read from Globals on every access. They act both as the text
		/// defaults and as the bounds passed to validation.
		/// </summary>
		public double MinimumTimeQuanta
		{
			get
			{
				return Globals.SJA1000_MinimumTimeQuanta;
			}
		}
		public double MaximumTimeQuanta
		{
			get
			{
				return Globals.SJA1000_MaximumTimeQuanta;
			}
		}
		public double MinimumSyncronisationJumpWidth
		{
			get
			{
				return Globals.SJA1000_MinimumSyncronisationJumpWidth;
			}
		}
		public double MaximumSyncronisationJumpWidth
		{
			get
			{
				return Globals.SJA1000_MaximumSyncronisationJumpWidth;
			}
		}

		public Page4_SJA1000_ViewModel()
		{
			SetToDefaults();
		}

		/// <summary>
		/// This method only writes settings into the seeker and does not run a search.
		/// IsLoadingResults is cleared only on failure; on success, resetting it is left to the
		/// caller.
		/// </summary>
		public bool CalculateBitRateValues()
		{
			var Calculator = SimpleIoc.Default.GetInstance<BitrateSeeker>();
			try
			{
				//Validate Entries
				EntryValidation.ValidatePercentageEntries(_txtSamplePointFrom, _txtSamplePointTo);
				// All three fields are validated, even when their filter is unchecked. If a check
				// throws, control jumps to the catch before FilterBy is touched, so the seeker
				// keeps its earlier settings.
				EntryValidation.ValidateTimeQuantaEntries(_txtTimeQuantaFrom, _txtTimeQuantaTo, MinimumTimeQuanta, MaximumTimeQuanta);
				EntryValidation.ValidateSynchronisationJumpWidth(TxtSyncronisationJumpWidth, MinimumSyncronisationJumpWidth, MaximumSyncronisationJumpWidth);

				//Make any adjustments to "FilterBy"
				Calculator.FilterBy &= FilterOptions.None;
				// FilterBy was cut down to None just above, so a filter unchecked since
				// an earlier run is dropped from the seeker, which SimpleIoc shares across calls.
				// Each checked box adds its own flag back.
				if (IsSamplePointChecked)
				{
					Calculator.FilterBy |= FilterOptions.SamplePoint;
					BoundCalculator sp = new BoundCalculator(TxtSamplePointFrom, TxtSamplePointTo);
					Calculator.MinimumSamplePoint = sp.LowerBound;
					Calculator.MaximumSamplePoint = sp.UpperBound;
				}
				if (IsTimeQuantaChecked)
				{
					Calculator.FilterBy |= FilterOptions.TimeQuantumCount;
					BoundCalculator tq = new BoundCalculator(TxtTimeQuantaFrom, TxtTimeQuantaTo);
					// The cast to uint drops any fractional part of the bound; for example, 8.0
					// becomes 8.
					Calculator.MinimumTimeQuantumCount = (uint)tq.LowerBound;
					Calculator.MaximumTimeQuantumCount = (uint)tq.UpperBound;
				}
				if (IsSyncronisationJumpWidthChecked)
				{
					Calculator.FilterBy |= FilterOptions.SynchronizationJumpWidth;
					// Convert.ToUInt32 parses the text. Text that does not parse throws, and the
					// catch below handles it.
					Calculator.SynchronizationJumpWidth = Convert.ToUInt32(TxtSyncronisationJumpWidth);
				}
				return true;
			} 
			catch(Exception e)
			{
				// Any exception from validation, bounds or parsing is shown to the user as its
				// message, prefixed with "Alert! ".
				Globals.LongAlert("Alert! " + e.Message);
				IsLoadingResults = false;
				return false;
			}
		}

		/// <summary>
		/// Setting each switch to false already writes these same defaults through the setters. The
		/// explicit assignments after them leave the values unchanged.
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
