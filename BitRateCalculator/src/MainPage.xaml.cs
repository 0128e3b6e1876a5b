/*
 * Runs the calculator menu and reloads saved results. Each button pushes a fresh page onto the
 * navigation stack, and RestartPages pops back to this root. NavigatePage reads a result file's
 * key;value header and writes its inputs into the seeker registered in SimpleIoc.Default. It then
 * pushes the results page for that calculation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BitRateCalculator.Helpers;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Pages.FlexCAN;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Pages.SJA;
using GalaSoft.MvvmLight.Ioc;
using Peak.Can.Bitrate;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator
{
    /// <summary>
    /// The start screen: one entry per calculator and the list of saved results.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Goes back to the start screen (Restart on the results pages).
        /// </summary>
        public async Task RestartPages()
        {
            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Opens the results page of a saved file: the inputs at its top go back into the shared
        /// seeker, and the page looks its matches up again. The popup closes either way.
        /// </summary>
        public async Task NavigatePage(string path)
        {
            try
            {
                // The header ends at the first empty line. Each line before it splits at ';' into
                // key and value, so "Tolerance;0.5" gives key Tolerance with value 0.5. A line
                // without ';' or a repeated key throws, which the catch turns into an alert.
                var inputs = File.ReadAllLines(path).TakeWhile(line => line != string.Empty)
                    .Select(line => line.Split(';')).ToDictionary(fields => fields[0], fields => fields[1]);
                // Saved numbers use the invariant culture, with '.' as decimal point, whatever the
                // phone's culture.
                double Number(string key) => double.Parse(inputs[key], CultureInfo.InvariantCulture);
                // An empty value gives null. Otherwise the value holds whole numbers split at
                // single spaces, each cast to ClockFrequency, so two numbers give a two-element
                // array.
                ClockFrequency[] Clocks(string key) => inputs[key] == string.Empty ? null
                    : inputs[key].Split(' ').Select(hz => (ClockFrequency)uint.Parse(hz, CultureInfo.InvariantCulture)).ToArray();

                // A missing key throws KeyNotFoundException, which is caught below like the other
                // failures.
                switch (inputs["Calculation"])
                {
                    case "CAN":
                        BitrateSeeker seeker = SimpleIoc.Default.GetInstance<BitrateSeeker>();
                        // Mode is stored by its enum member name and parsed by name, while
                        // FilterBy is stored as a number and cast.
                        seeker.Mode = (BitrateType)Enum.Parse(typeof(BitrateType), inputs["Mode"]);
                        // The cast truncates toward zero, so 500000.9 becomes 500000.
                        seeker.TargetedBitsPerSecond = (int)Number("BitRate");
                        seeker.BitrateTolerance = Number("Tolerance");
                        seeker.FilterBy = (FilterOptions)(int)Number("FilterBy");
                        seeker.RequiredFrequencies = Clocks("Frequencies");
                        seeker.MinimumSamplePoint = Number("MinSamplePoint");
                        seeker.MaximumSamplePoint = Number("MaxSamplePoint");
                        seeker.MinimumTimeQuantumCount = (uint)Number("MinQuanta");
                        seeker.MaximumTimeQuantumCount = (uint)Number("MaxQuanta");
                        seeker.SynchronizationJumpWidth = (uint)Number("SJW");
                        await Navigation.PushAsync(new Page5_CAN_Config_Page());
                        break;
                    case "CANFD":
                        BitrateSeekerFD seekerFD = SimpleIoc.Default.GetInstance<BitrateSeekerFD>();
                        seekerFD.TargetedArbitrationBitsPerSecond = (int)Number("NominalBitRate");
                        seekerFD.TargetedDataBitsPerSecond = (int)Number("DataBitRate");
                        seekerFD.ArbitrationBitrateTolerance = Number("NominalTolerance");
                        seekerFD.DataBitrateTolerance = Number("DataTolerance");
                        seekerFD.ArbitrationFilterBy = (FilterOptions)(int)Number("NominalFilterBy");
                        seekerFD.DataFilterBy = (FilterOptions)(int)Number("DataFilterBy");
                        seekerFD.TargetedFrequencies = Clocks("Frequencies");
                        seekerFD.ArbitrationMinimumSamplePoint = Number("NominalMinSamplePoint");
                        seekerFD.ArbitrationMaximumSamplePoint = Number("NominalMaxSamplePoint");
                        seekerFD.DataMinimumSamplePoint = Number("DataMinSamplePoint");
                        seekerFD.DataMaximumSamplePoint = Number("DataMaxSamplePoint");
                        seekerFD.ArbitrationMinimumQuantumCount = (uint)Number("NominalMinQuanta");
                        seekerFD.ArbitrationMaximumQuantumCount = (uint)Number("NominalMaxQuanta");
                        seekerFD.DataMinimumQuantumCount = (uint)Number("DataMinQuanta");
                        seekerFD.DataMaximumQuantumCount = (uint)Number("DataMaxQuanta");
                        seekerFD.ArbitrationSynchronizationJumpWidth = (uint)Number("NominalSJW");
                        seekerFD.DataSynchronizationJumpWidth = (uint)Number("DataSJW");
                        // bool.Parse accepts "True" or "False" in any letter case.
                        seekerFD.UseArbitrationPrescalerAsDataPrescaler = bool.Parse(inputs["SamePrescaler"]);
                        await Navigation.PushAsync(new Page5_CANFD_Page());
                        break;
                    default:
                        throw new FormatException("unknown calculation " + inputs["Calculation"]);
                }
            }
            catch (Exception ex)
            {
                // A failure part way leaves the seeker with the inputs set before it, and no
                // results page is pushed.
                Globals.LongAlert("Error while loading results: " + ex.Message);
            }
            // Runs after success and failure alike, once any push has completed.
            await PopupNavigation.Instance.PopAllAsync();
        }

        private async void OnCanClicked(object sender, EventArgs e)
        {
            // Each tap builds a new page instance; none is reused between visits.
            await Navigation.PushAsync(new Page3_CAN_Config_Page());
        }

        private async void OnCanFdClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Page3_CANFD_Page());
        }

        private async void OnFlexCanClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Page3_FlexCAN_Page());
        }

        private async void OnSja1000Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Page3_SJA1000_Page());
        }

        private async void OnLoadResultsClicked(object sender, EventArgs e)
        {
            // The file list is refreshed before the push, so it shows the files present now.
            var loadFileView = new LoadFileView(this);
            loadFileView.RefreshFiles();
            await Navigation.PushAsync(loadFileView);
        }
    }
}
