/*
 * Downloads an RSS feed, parses its items into FeedList and flags whether the newest item is newer
 * than a stored timestamp. Links of read items and that timestamp persist in the platform settings
 * store. Other view models reach it through MessagingCenter: RssFeedViewModel requests the list
 * and reports the new-feed state, and PEAK_Info_ViewModel asks for that state. Replies go out as
 * "RssFeedList" or "NewFeedStatusChecked". The constructor starts the download without awaiting it
 * and publishes itself as Instance.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using BitRateCalculator.Helpers;
using BitRateCalculator.Pages.RSS_Feed;
using GalaSoft.MvvmLight;
using Xamarin.Forms;


namespace BitRateCalculator.Pages.MISC
{
  public class NavigationViewModel : ViewModelBase
  {
    /// <summary>
    /// Set in the constructor, so it holds the most recently constructed instance.
    /// </summary>
    public static NavigationViewModel Instance { get; private set; }
    private ObservableCollection<RssItem> _feedItems = new ObservableCollection<RssItem>();
    private bool _isBusy;
    private bool _isThereANewFeed;

    public NavigationViewModel()
    {
      // Not awaited, so the subscriptions below are registered while the download may still be
      // running.
      GetRssFeeds();
      Instance = this;
      MessagingCenter.Subscribe<RssFeedViewModel, bool>(this, "NoNewFeedsAnymore", (sender, isThereANewFeed) => { NoNewFeedsAnymoreMessagehandler(sender, isThereANewFeed); });
      MessagingCenter.Subscribe<RssFeedViewModel>(this, "SendMeTheRssFeedListPlease", (sender) => { SendOutRssFeedList(sender); });
      MessagingCenter.Subscribe<PEAK_Info_ViewModel>(this, "IsThereANewRssFeed", (sender) => { TellThemIfThereAreNewFeeds(sender); });
    }

    public ObservableCollection<RssItem> FeedList
    {
      get { return _feedItems; }
      private set
      {
        if (_feedItems != value)
        {
          _feedItems = value;
          RaisePropertyChanged("FeedList");
        }
      }
    }

    /// <summary>
    /// Raises no change notification; it only stops GetRssFeeds from running twice at once.
    /// </summary>
    public bool IsBusy { get { return _isBusy; } private set { _isBusy = value; } }

    private static ISettings AppSettings
    {
      get
      {
        if (CrossSettings.IsSupported) return CrossSettings.Current;
        return null;
      }
    }

    /// <summary>
    /// All read links live in one stored string, which CheckIfFeedHasBeenRead searches by
    /// substring.
    /// </summary>
    public static string ReadFeeds {
      get { return AppSettings.GetValueOrDefault("ReadFeeds", null); }
      set { AppSettings.AddOrUpdateValue("ReadFeeds", value); }
    }
    
    /// <summary>
    /// Falls back to DateTime.MinValue when nothing is stored, so the first fetched feed then
    /// counts as new.
    /// </summary>
    public static DateTime LatestFeed {
      get { return AppSettings.GetValueOrDefault("LatestFeed", DateTime.MinValue); }
      set { AppSettings.AddOrUpdateValue("LatestFeed", value); }
    }

    public bool IsThereANewFeed {
      get
      {
        return _isThereANewFeed;
      }
      private set
      {
        _isThereANewFeed = value;
        RaisePropertyChanged(()=>IsThereANewFeed);
      }
    }

    public async Task GetRssFeeds()
    {
      try
      {
        if (IsBusy) return;

        IsBusy = true;
        var httpClient = new HttpClient();

        // A FEED_URL environment variable overrides the built-in address.
        string url = Environment.GetEnvironmentVariable("FEED_URL") ?? "https://www.newsfeed-vendor.example/newsticker/news-feed.xml";
        string feedResult = await httpClient.GetStringAsync(url);

        FeedList.Clear();
       
        // Putting it into list and iterate on that so the observable collection of FeedList isn't cleared too often (that doesn't work) //
        List<RssItem> ItemList = await ParseFeed(feedResult);
        foreach (RssItem item in ItemList) {  FeedList.Add(item); }

        // Only the first item is compared, as the newest; an empty feed makes ElementAt throw,
        // which ends in the error alert.
        IsThereANewFeed = CheckIfThereIsANewFeed(FeedList.ElementAt(0));
        IsBusy = false;
      }
      catch (Exception e) {Globals.LongAlert("Error while obtaining feeds: " + e.Message);}
    }

    private async Task<List<RssItem>> ParseFeed(string rss)
    {
      // Parsing runs on a pool thread; FeedList is only filled after the await.
      return await Task.Run(() =>
      {
        var doc = XDocument.Parse(rss);
        // Captured by the lambda and incremented per item, giving ids 0, 1, 2 in document order;
        // ToList forces this inside Task.Run.
        int id = 0;
        return doc.Descendants("item").Select(item => new RssItem
        {
          Title = (string)item.Element("title"),
          Description = GetFeedDescription(item),
          Link = (string)item.Element("link"),
          PublishDate = (string)item.Element("pubDate"),
          IsDescriptionVisible = false,
          Id = id++,
          HasThisFeedBeenRead = CheckIfFeedHasBeenRead((string)item.Element("link"))

        }).ToList();

      });
    }

    /// <summary>
    /// A missing description element becomes an empty string before any splitting.
    /// </summary>
    private string GetFeedDescription(XElement item)
    {
      string output = string.Empty;
      string description = (string)item.Element("description") ?? string.Empty;

      // Descriptions with list markup get fixed text. Otherwise the text after the second "<p>" is
      // used, e.g. "a<p>b<p>c</p>" splits into "a", "b", "c</p>" and gives "c"; with fewer "<p>"
      // the last piece is used, e.g. "<p>a</p>" gives "a".
      if (description.Contains("<li>")) return "Explore this feed on the company's web page";
      else output = description.Split(new[] { "<p>" }, StringSplitOptions.None).Take(3).Last().Replace("<strong>", "").Replace("</p>", "").Replace("</strong>", "");

      return output;
    }

    private bool CheckIfFeedHasBeenRead(string linkToFeed)
    {
      // Substring matching means a link contained in any stored link also counts as read.
      if (ReadFeeds != null && ReadFeeds.Contains(linkToFeed)) return true;
      return false;
    }

    private bool CheckIfThereIsANewFeed(RssItem theLatestFeedOnTheList)
    {
      // PublishDate is parsed with the current culture and compared with the stored time converted
      // to local time; with the MinValue default, any parsed date gives true.
      if (DateTime.Parse(theLatestFeedOnTheList.PublishDate) > LatestFeed.ToLocalTime()) return true;
      return false;
    }
    
    private void SendOutRssFeedList(RssFeedViewModel sender)
    {
      // Sends the live collection, not a copy, in reply to the "SendMeTheRssFeedListPlease"
      // request.
      MessagingCenter.Send(this, "RssFeedList", FeedList);
    }

    private void NoNewFeedsAnymoreMessagehandler(RssFeedViewModel sender, bool isThereANewFeed)
    {
      // The flag comes from RssFeedViewModel and is rebroadcast so other listeners learn the new
      // state.
      IsThereANewFeed = isThereANewFeed;  
      MessagingCenter.Send(this, "NewFeedStatusChecked", IsThereANewFeed); 
    }

    private void TellThemIfThereAreNewFeeds(PEAK_Info_ViewModel sender)
    {
      // Reports the current flag without fetching again, so before the first download completes it
      // is still false.
      MessagingCenter.Send(this, "NewFeedStatusChecked", IsThereANewFeed); }
  }
} 
