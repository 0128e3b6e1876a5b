/*
 * One feed entry for binding. The text fields are set once and raise no change notice. The two
 * flags raise PropertyChanged, so a cell updates when a tap toggles its description or marks the
 * item read.
 */
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace BitRateCalculator.Pages.RSS_Feed
{
    /// <summary>
    /// One item of the news feed as the feed page shows it.
    /// </summary>
    public class RssItem : ObservableObject
    {
        bool _isDescriptionVisible;
        bool _hasThisFeedBeenRead;

        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        /// <summary>
        /// Kept as text; RssFeedViewModel parses it with DateTime.Parse to find the newest item.
        /// </summary>
        public string PublishDate { get; set; }
        public int Id { get; set; }

        public bool IsDescriptionVisible
        {
            get { return _isDescriptionVisible; }
            set
            {
                _isDescriptionVisible = value;
                RaisePropertyChanged(() => IsDescriptionVisible);
            }
        }

        public bool HasThisFeedBeenRead
        {
            get { return _hasThisFeedBeenRead; }
            set
            {
                _hasThisFeedBeenRead = value;
                RaisePropertyChanged(() => HasThisFeedBeenRead);
            }
        }

        /// <summary>
        /// Each read builds a new ImageSource from the embedded resource of that full name.
        /// </summary>
        public ImageSource RssFeedIcon { get => ImageSource.FromResource("BitRateCalculator.Images.RSS_Icon.png"); }
        public ImageSource RightArrowRssFeed { get => ImageSource.FromResource("BitRateCalculator.Images.RightArrow.png"); }
    }
}
