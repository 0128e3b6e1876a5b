/*
 * Backs the crystal-frequency and sample-point part of the CAN configuration: the user toggles
 * frequencies in a bound list and may limit the sample point to a percentage range. Tapping a list
 * item flips its isSelected flag and redraws that item on the main thread. It then re-evaluates
 * which items may still be toggled, so at least one frequency stays selected. CompileValues
 * validates the percentage entries, then writes the Frequency filter, the selected frequencies
 * and, when enabled, the sample-point bounds into the BitrateSeeker shared through SimpleIoc,
 * leaving the time-quantum and jump-width flags in place.
 */
using System;
using System.Collections.Generic;
using Peak.Can.Bitrate;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using static BitRateCalculator.Services.ChbFrequencyOperator;
using BitRateCalculator.Services;
using BitRateCalculator.Helpers;

namespace BitRateCalculator.Pages
{
    public class Page4_CAN_Config_ViewModel : ViewModelBase, IRevertToDefaults
    {
        private ChbFrequency _selectedFrequencyItem;
        private bool _isSamplePointChecked;
        private string _txtSamplePointTo;
        private string _txtSamplePointFrom;
        private bool _isLoadingResults;

        /// <summary>
        /// SetToDefaults replaces this collection as a whole and raises its change notification
        /// itself, because this auto-property does not.
        /// </summary>
        public ObservableCollection<ChbFrequency> AvailableFrequencies { get; set; }

        public ChbFrequency SelectedFrequencyItem
        {
            get { return _selectedFrequencyItem; }
            set
            {
                // Null and locked items are ignored; the null case makes the reset at the end of
                // SetFrequencySelectionStatus return at once instead of toggling again.
                if (value != null && value.isEnabledForSelection)
                {
                    _selectedFrequencyItem = value;
                    // Each tap toggles the flag, so selecting the same item again deselects it.
                    _selectedFrequencyItem.isSelected = !_selectedFrequencyItem.isSelected;

                    RaisePropertyChanged(() => SelectedFrequencyItem);

                    /* 콜렉션 갱신*/
                    UpdateAnObservableCollection(_selectedFrequencyItem);

                    #region 선택 해제 수락 및 요청 처리

                    SetFrequencySelectionStatus();

                    #endregion
                }
            }
        }
        /// <summary>
        /// Runs after every toggle, so the lock moves with the selection: the single remaining
        /// selected item is locked, and once a second item is selected the locked one is released
        /// again.
        /// </summary>
        private void SetFrequencySelectionStatus()
        {
            /* 선택된 크리스탈 xtal 개수가 1일 때는 해제를 요청할 수 없도록 유도
                        그 이외의 개수를 가진다면 해제 요청 가능
            */
            IEnumerable<ChbFrequency> selectedFrequencies = AvailableFrequencies.Where(x => x.isSelected == true);

            if (selectedFrequencies.Count() == 1)
            {
                selectedFrequencies.ElementAt(0).isEnabledForSelection = false;
                UpdateAnObservableCollection(selectedFrequencies.ElementAt(0));
            }
            else
            {
                foreach (ChbFrequency xtal in selectedFrequencies)
                {
                    if (xtal.isEnabledForSelection == false)
                    {
                        xtal.isEnabledForSelection = true;
                        UpdateAnObservableCollection(xtal);
                    }
                }
            }

            // Null passes through the setter, which ignores it, so _selectedFrequencyItem keeps
            // the last tapped item and no notification is raised.
            SelectedFrequencyItem = null;
        }

        public bool IsSamplePointChecked
        {
            get { return _isSamplePointChecked; }
            set
            {
                _isSamplePointChecked = value;
                // Unchecking restores the 75 to 85 percent range, the same values SetToDefaults
                // uses.
                if (!_isSamplePointChecked)
                {
                    TxtSamplePointFrom = 75.ToString();
                    TxtSamplePointTo = 85.ToString();
                }
                RaisePropertyChanged(() => IsSamplePointChecked);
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

        public bool IsLoadingResults
        {
            get { return _isLoadingResults; }
            set
            {
                _isLoadingResults = value;
                RaisePropertyChanged(() => IsLoadingResults);
            }
        }

        public Page4_CAN_Config_ViewModel()
        {
            /*모델 초기화*/
            SetToDefaults();
        }

        public bool CompileValues()
        {
            try
            {
                // Runs whether or not the sample-point box is checked, and a failure returns
                // before the shared seeker is touched.
                EntryValidation.ValidatePercentageEntries(_txtSamplePointFrom, _txtSamplePointTo);
            }
            catch (Exception ex)
            {
                Globals.LongAlert("Alert! " + ex.Message);
                IsLoadingResults = false;
                return false;
            }

            // The same container instance that the bit-rate and time-quanta pages configure, so
            // these settings combine with theirs.
            BitrateSeeker instance = SimpleIoc.Default.GetInstance<BitrateSeeker>();

            // Keeps only TimeQuantumCount and SynchronizationJumpWidth, which the other page sets,
            // and clears every other flag, so nothing from an earlier run of this page survives.
            instance.FilterBy &= FilterOptions.TimeQuantumCount | FilterOptions.SynchronizationJumpWidth;
            // Frequency filtering is always on here; through the UI the selection lock keeps the
            // required list from being empty.
            instance.FilterBy |= FilterOptions.Frequency;

            instance.RequiredFrequencies = ChbFrequencyOperator.GetRequiredFrequencies(AvailableFrequencies
                .Where(freq => freq.isSelected == true)
                .ToList());
            
            // When unchecked, the SamplePoint flag stays cleared by the mask above, and earlier
            // Minimum and MaximumSamplePoint values stay on the seeker without being used as a
            // filter.
            if (IsSamplePointChecked)
            {
                instance.FilterBy |= FilterOptions.SamplePoint;

                BoundCalculator samplePointBounds = new BoundCalculator(TxtSamplePointFrom, TxtSamplePointTo);

                instance.MinimumSamplePoint = samplePointBounds.LowerBound;
                instance.MaximumSamplePoint = samplePointBounds.UpperBound;
            }

            return true;
        }

        public void SetToDefaults()
        {
            IsSamplePointChecked = false;
            TxtSamplePointFrom = 75.ToString();
            TxtSamplePointTo = 85.ToString();
            // Builds a fresh collection from ChbFrequencyOperator.AllAvailableFrequencies, and the
            // notification below rebinds the list to it.
            AvailableFrequencies = new ObservableCollection<ChbFrequency>(ChbFrequencyOperator.AllAvailableFrequencies);
            RaisePropertyChanged(() => AvailableFrequencies);
        }

        private void UpdateAnObservableCollection(ChbFrequency frequency)
        {
            // Queued on the UI thread because it changes a bound collection, so the change happens
            // after the caller has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                /* 원칙 : 컬렉션 갱신
                1. 컬렉션의 필드 아이템들 중 지시된 인덱스를 삭제한다.
                2. 해당 인덱스 위치로 갱신한 요소를 입력한다. 입력시 리스트뷰의 지속적 하이라이트 노이즈 제거 
                */
                int i = AvailableFrequencies.IndexOf(frequency);
                AvailableFrequencies.RemoveAt(i);
                AvailableFrequencies.Insert(i, frequency);
            }
            );
        }
    }
}
