using BitRateCalculator.Helpers;
using BitRateCalculator.Services;
using PeakBitrate.Shared.CalcLibTypes;
using PeakBitrate.Shared.DataConnections.StandardTestData;
using PeakBitrate.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.SJA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_SJA1000_Page : ContentPage
    {
        public Page4_SJA1000_Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fields are checked in on-screen order, and the first empty or out-of-range field raises
        /// a single alert and ends the handler.
        /// </summary>
        private async void onCalculateButtonClicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as PageSJA1000_ViewModel;

            // The calculation state is started before any field is parsed.
            UIViewService.InitiatePageCalculation(viewModel);

            CalcLibUI.SJA1000_CAN_Input input = new CalcLibUI.SJA1000_CAN_Input();

            // TryParse returns false for empty, null or non-integer text, so each of these is
            // reported as a missing field.
            if (Int32.TryParse(viewModel.Page4_SJA1000.TxtNominalSamplePointFrom, out int samplePointFrom))
            {
                // Index 0 holds the lower bound of a range and index 1 the upper bound.
                input.NominalSamplePoint[0] = samplePointFrom;
            }
            else
            {
                Utils.MissingField_AlertAsync("Nominal_Sample_Point_Label_Text");
                return;
            }

            if (Int32.TryParse(viewModel.Page4_SJA1000.TxtNominalSamplePointTo, out int samplePointTo))
            {
                input.NominalSamplePoint[1] = samplePointTo;
            }
            else
            {
                Utils.MissingField_AlertAsync("Nominal_Sample_Point_Label_Text");
                return;
            }

            if (Int32.TryParse(viewModel.Page4_SJA1000.TxtTimeQuantaFrom, out int timeQuantaFrom))
            {
                // The value is stored before its range check; a rejected value goes nowhere
                // because the handler returns.
                input.TimeQuanta[0] = timeQuantaFrom;

                // Both limits are inclusive, so a value equal to MinTimeQuanta or MaxTimeQuanta is
                // accepted.
                if(timeQuantaFrom >= viewModel.Page4_SJA1000.MinTimeQuanta &&
                    timeQuantaFrom <= viewModel.Page4_SJA1000.MaxTimeQuanta)
                {
                }
                else
                {
                    // The invalid-value alert receives translated label text, while the
                    // missing-field alert receives the resource key itself.
                    Utils.InvalidValue_AlertAsync(LocalizationResourceManager.GetLabelText("TxtTimeQuanta"));
                    return;
                }
            }
            else
            {
                Utils.MissingField_AlertAsync("SamplePoint_TimeQuanta");
                return;
            }

            if (Int32.TryParse(viewModel.Page4_SJA1000.TxtTimeQuantaTo, out int timeQuantaTo))
            {
                input.TimeQuanta[1] = timeQuantaTo;

                if (timeQuantaTo >= viewModel.Page4_SJA1000.MinTimeQuanta &&
                    timeQuantaTo <= viewModel.Page4_SJA1000.MaxTimeQuanta)
                {
                }
                else
                {
                    Utils.InvalidValue_AlertAsync(LocalizationResourceManager.GetLabelText("TxtTimeQuanta"));
                    return;
                }
            }
            else
            {
                Utils.MissingField_AlertAsync("SamplePoint_TimeQuanta");
                return;
            }

            if (Int32.TryParse(viewModel.Page4_SJA1000.TxtSyncronisationJumpWidth, out int syncJumpWidth))
            {
                input.SyncJumpWidth = syncJumpWidth;

                if (syncJumpWidth >= viewModel.Page4_SJA1000.MinimumSyncronisationJumpWidth &&
                    syncJumpWidth <= viewModel.Page4_SJA1000.MaximumSyncronisationJumpWidth)
                {
                }
                else
                {
                    Utils.InvalidValue_AlertAsync(LocalizationResourceManager.GetLabelText("SyncronisationJumpWidth_Title"));
                    return;
                }
            }
            else
            {
                Utils.MissingField_AlertAsync("SyncronisationJumpWidth_Title");
                return;
            }

            var graph = await CalcLib.GetPlotDataAsync<SJA1000CalculationTypes.SJA1000BtGraph>(input);

            // This runs only after the awaited plot data has arrived.
            UIViewService.FinishPageCalculation();

            // The graph is assigned on the main thread, so the bound view is updated from the UI
            // thread.
            Device.BeginInvokeOnMainThread(() => viewModel.Page4_SJA1000.BtGraph = graph);
        }
    }
}
