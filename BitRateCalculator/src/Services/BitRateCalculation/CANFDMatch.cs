using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Peak.Can.Bitrate;

namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// One cell of the CAN FD results list: a clock with a nominal and a data bit timing.
    /// </summary>
    public class CANFDMatch : ViewModelBase
    {
        private bool _areDetailsVisible;

        public CANFDMatch()
        {
        }

        /// <summary>
        /// The cell of one lookup result, numbered id.
        /// </summary>
        public CANFDMatch(SingleBitrateFD result, int id)
        {
            Result = result;
            Id = id;
            FrequencyString = ((uint)result.Frequency / 1000000).ToString();
            NominalSamplePoint = Math.Round(result.Arbitration.SamplePoint, 2);
            NominalBitrate = Math.Round(result.Arbitration.BitsPerSecond, 2);
            DataSamplePoint = Math.Round(result.Data.SamplePoint, 2);
            DataBitrate = Math.Round(result.Data.BitsPerSecond, 2);
            NominalClocksPerBitString = result.Arbitration.ClocksPerBit.ToString();
        }

        public int Id { get; set; }
        /// <summary>
        /// The lookup result whose phases ResultDetails.PopulateCanFdDetails shows.
        /// </summary>
        public SingleBitrateFD Result { get; }
        /// <summary>
        /// The clock in MHz.
        /// </summary>
        public string FrequencyString { get; }
        public double NominalSamplePoint { get; }
        public double NominalBitrate { get; }
        public double DataSamplePoint { get; }
        public double DataBitrate { get; }
        public string NominalClocksPerBitString { get; }

        public bool AreDetailsVisible
        {
            get { return _areDetailsVisible; }
            set
            {
                _areDetailsVisible = value;
                RaisePropertyChanged(() => AreDetailsVisible);
            }
        }

        /// <summary>
        /// The rows of the opened cell, filled by ResultDetails.PopulateCanFdDetails.
        /// </summary>
        public ObservableCollection<ResultDetailRow> Details { get; } = new ObservableCollection<ResultDetailRow>();
    }
}
