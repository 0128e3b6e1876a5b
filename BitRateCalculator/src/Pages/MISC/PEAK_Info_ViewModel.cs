/*
 * Backs an info page with embedded-resource icons, two version strings read from the platform
 * IAppVersionNumber service, and a new-RSS-feed flag. The constructor subscribes to the
 * NewFeedStatusChecked reply from NavigationViewModel before sending the IsThereANewRssFeed query,
 * so a reply delivered during that Send is still caught. The reply lands in IsThereANewFeed, which
 * notifies bindings.
 */
using BitRateCalculator.Services.Dependency;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.MISC
{
    public class PEAK_Info_ViewModel : ViewModelBase
    {
        public PEAK_Info_ViewModel()
        {
            // A null source accepts this message from any NavigationViewModel instance.
            MessagingCenter.Subscribe<NavigationViewModel, bool>(this, "NewFeedStatusChecked",
                (NavigationViewModel sender, bool argument) => { NewFeedStatusChecked(sender, argument); }, null);

            MessagingCenter.Send(this, "IsThereANewRssFeed");
        }


        bool _isThereANewFeed;
        public bool IsThereANewFeed
        {
            get => _isThereANewFeed;

            // Only the feed-status message handler writes this.
            private set
            {
                _isThereANewFeed = value;
                RaisePropertyChanged(() => IsThereANewFeed);
            }
        }


        /// <summary>
        /// Each read builds a new ImageSource from the assembly resource.
        /// </summary>
        public ImageSource AboutIcon { get => ImageSource.FromResource("BitRateCalculator.Images.PEAK4c.png"); }
        public ImageSource TwitterIcon { get => ImageSource.FromResource("BitRateCalculator.Images.Twitter_Icon.png"); }
        public ImageSource FacebookIcon { get => ImageSource.FromResource("BitRateCalculator.Images.Facebook_Icon.png"); }
        public ImageSource RssFeedIcon { get => ImageSource.FromResource("BitRateCalculator.Images.RSS_Icon.png"); }
        public ImageSource YoutubeIcon { get => ImageSource.FromResource("BitRateCalculator.Images.YouTube_Icon.png"); }

        /// <summary>
        /// The service is resolved again on every read.
        /// </summary>
        public string AppVersionNumber => "Application version: " +
                                          (DependencyService.Get<IAppVersionNumber>().GetVersionNumber());

        public string CalculatorDllVersion => "Library version: " +
                                              (DependencyService.Get<IAppVersionNumber>().GetBitrateStdVersion());

        private void NewFeedStatusChecked(NavigationViewModel sender, bool isThereANewFeed)
        {
           IsThereANewFeed =  isThereANewFeed;
        }
    }
}
