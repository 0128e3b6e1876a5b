using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BitRateCalculator.Pages.MISC;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace BitRateCalculator.Pages.RSS_Feed
{
    /// <summary>
    /// The feed page: the items NavigationViewModel downloaded, each opened and marked read by a tap.
    /// </summary>
    public class RssFeedViewModel : ViewModelBase
    {
        ObservableCollection<RssItem> _feedList = new ObservableCollection<RssItem>();
        RssItem _selectedFeed;
        ICommand _collapseCellCommand;

        public RssFeedViewModel()
        {
            // Subscribed before the request, as MessagingCenter delivers the reply during the Send.
            MessagingCenter.Subscribe<NavigationViewModel, ObservableCollection<RssItem>>(this, "RssFeedList", (sender, feedList) => { FeedList = feedList; });
            MessagingCenter.Send(this, "SendMeTheRssFeedListPlease");

            // Opening the page counts as seeing the newest item, so the NEW mark goes.
            if (FeedList.Count > 0) NavigationViewModel.LatestFeed = FeedList.Max(item => DateTime.Parse(item.PublishDate));
            MessagingCenter.Send(this, "NoNewFeedsAnymore", false);
        }

        public ObservableCollection<RssItem> FeedList
        {
            get { return _feedList; }
            private set
            {
                _feedList = value;
                RaisePropertyChanged(() => FeedList);
            }
        }

        public RssItem SelectedFeed
        {
            get { return _selectedFeed; }
            set
            {
                _selectedFeed = value;
                RaisePropertyChanged(() => SelectedFeed);
            }
        }

        public ICommand CollapseCellCommand => _collapseCellCommand ?? (_collapseCellCommand = new RelayCommand<ItemTappedEventArgs>(CollapseCell));

        /// <summary>
        /// Shows or hides the tapped item's description and marks the item read.
        /// </summary>
        private void CollapseCell(ItemTappedEventArgs args)
        {
            RssItem item = (RssItem)args.Item;
            item.IsDescriptionVisible = !item.IsDescriptionVisible;
            if (item.HasThisFeedBeenRead) return;
            NavigationViewModel.ReadFeeds += item.Link + " ";
            item.HasThisFeedBeenRead = true;
        }
    }
}
