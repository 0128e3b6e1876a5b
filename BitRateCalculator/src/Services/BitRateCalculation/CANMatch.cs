using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace BitRateCalculator.Services.BitRateCalculation
{
    /// <summary>
    /// One cell of the classic CAN results list. The values are display text.
    /// </summary>
    public class CANMatch : ViewModelBase
    {
        private bool _areDetailsVisible;

        public int Id { get; set; }
        public string Frequency { get; set; }
        public string SamplePoint { get; set; }
        public string Bitrate { get; set; }
        public string BitDuration { get; set; }
        public MatchDetails MatchDetails { get; set; }
        /// <summary>
        /// Height of the opened details area, taller where a BTR0/BTR1 row is shown.
        /// </summary>
        public string DetailsAreaHeight { get; set; }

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
        /// The rows of the opened cell, filled by ResultDetails.PopulateCanDetails.
        /// </summary>
        public ObservableCollection<ResultDetailRow> Details { get; } = new ObservableCollection<ResultDetailRow>();
    }
}
