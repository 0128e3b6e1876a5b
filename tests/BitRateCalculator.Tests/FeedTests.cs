/*
 * Runs the app's news feed against a local HTTP server that answers every request with a feed
 * text. It checks the info page's version lines and NEW mark, the feed page, read marks kept
 * across a restart, new-item detection and the alert when no feed can be fetched. Each request
 * writes FeedServer.Feed's current value, so a test can change it between starts. Start waits
 * until NavigationViewModel is no longer busy, and passing Phone.Storage to a second Start keeps
 * what the first run stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Pages.RSS_Feed;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class FeedTests
    {
        /// <summary>
        /// Serves a feed text on 127.0.0.1, as the vendor's server would.
        /// </summary>
        sealed class FeedServer : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();

            public FeedServer()
            {
                // Walks up from the test binaries' folder until it finds the solution file, then
                // reads the feed file kept under stubs/feed.
                string root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "BitRateCalculator.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
                Feed = File.ReadAllText(Path.Combine(root, "stubs", "feed", "news-feed.xml"));
                // Port 0 lets the system pick a free loopback port; the probe is then stopped so
                // that HttpListener can bind to that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                _ = Serve();
            }

            public string Url { get; }

            public string Feed { get; set; }

            async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context = await _listener.GetContextAsync();
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(Feed));
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }

        /// <summary>
        /// Starts the app and waits for its feed download.
        /// </summary>
        static NavigationViewModel Start(string url, string storage = null)
        {
            Phone.Start(storage, url);
            // SpinUntil returns false after 10 seconds, which fails the test if the download is
            // still running.
            Assert.True(SpinWait.SpinUntil(() => !NavigationViewModel.Instance.IsBusy, 10000));
            return NavigationViewModel.Instance;
        }

        static void TapImage(Image image)
        {
            image.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(image);
            Phone.Settle();
        }

        [Fact]
        public void FeedPageMarksTappedItemReadAcrossRestart()
        {
            using var server = new FeedServer();
            Start(server.Url);
            TapImage(Phone.Descendants(NavigationPage.GetTitleView(Phone.CurrentPage)).OfType<Image>().Last());
            var info = Assert.IsType<PEAK_Info_View>(Phone.CurrentPage);
            string[] spans = Phone.Descendants(info).OfType<Label>().Where(l => l.FormattedText != null)
                .SelectMany(l => l.FormattedText.Spans).Select(s => s.Text).ToArray();
            // Both version lines must end in a dotted number of at least two parts.
            Assert.Contains(spans, s => System.Text.RegularExpressions.Regex.IsMatch(s, @"^Application version: \d+(\.\d+)+$"));
            Assert.Contains(spans, s => System.Text.RegularExpressions.Regex.IsMatch(s, @"^Library version: \d+(\.\d+)+$"));
            Label newMark = Phone.Descendants(info).OfType<Label>().Single(l => l.Text == "NEW");
            Assert.True(newMark.IsVisible);

            // The first image with a tap handler on the info page opens the feed page, and opening
            // that page hides the NEW mark.
            TapImage(Phone.Descendants(info).OfType<Image>().First(i => i.GestureRecognizers.Count > 0));
            var feed = (RssFeedViewModel)Assert.IsType<RssFeedView>(Phone.CurrentPage).BindingContext;
            Assert.Equal(new[] { "New CAN FD interface", "Trade fair dates", "Bit rate calculator updated" }, feed.FeedList.Select(i => i.Title));
            Assert.False(newMark.IsVisible);
            var list = Phone.Descendants(Phone.CurrentPage).OfType<ListView>().Single();
            ((IListViewController)list).NotifyRowTapped(1, null);
            Assert.True(feed.FeedList[1].IsDescriptionVisible);
            Assert.Equal(new[] { false, true, false }, feed.FeedList.Select(i => i.HasThisFeedBeenRead));
            feed.SelectedFeed = null;
            // The arrow is the last image in row 1's cell; tapping it prints an open line holding
            // the item's link as a Uri.
            Image arrow = Phone.Descendants(list.TemplatedItems[1]).OfType<Image>().Last();
            Assert.Contains("[open] " + new Uri(feed.FeedList[1].Link), Phone.Printed(() => TapImage(arrow)));

            NavigationViewModel restarted = Start(server.Url, Phone.Storage);
            Assert.Equal(new[] { false, true, false }, restarted.FeedList.Select(i => i.HasThisFeedBeenRead));
            Assert.False(restarted.IsThereANewFeed);
        }

        [Fact]
        public void NewerItemBringsNewBackAndReadLinksMatchBySubstring()
        {
            using var server = new FeedServer();
            Start(server.Url);
            // ReadFeeds holds the read links as one string; the inserted item's link is a prefix
            // of the stored one, and the test expects it to count as read too.
            NavigationViewModel.ReadFeeds = "https://www.vendor.example/news/can-fd-interface ";
            // LatestFeed is one second before the inserted item's date, so that item counts as
            // newer.
            NavigationViewModel.LatestFeed = DateTime.Parse("Tue, 05 Mar 2024 09:00:00 GMT");
            int first = server.Feed.IndexOf("<item>");
            server.Feed = server.Feed.Insert(first, "<item><title>Newer</title><link>https://www.vendor.example/news/can</link>"
                + "<pubDate>Tue, 05 Mar 2024 09:00:01 GMT</pubDate><description>&lt;p&gt;a&lt;/p&gt;</description></item>");

            NavigationViewModel navigation = Start(server.Url, Phone.Storage);
            Assert.True(navigation.IsThereANewFeed);
            // The description arrives escaped, so XML parsing yields <p>a</p>, and only the text a
            // is expected.
            Assert.Equal("a", navigation.FeedList[0].Description);
            Assert.Equal(new[] { true, true, false, false }, navigation.FeedList.Select(i => i.HasThisFeedBeenRead));
        }

        [Fact]
        public void NoFeedServerGivesAlertAndAppGoesOn()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            // The alert is read from console output, so Console.Out is redirected here and
            // restored in finally for the tests that follow.
            Console.SetOut(output);
            try
            {
                Phone.Start();
                // No FeedServer is running; the test waits up to 10 seconds for the error line,
                // then checks that the CAN page still opens.
                SpinWait.SpinUntil(() => output.ToString().Contains("Error while obtaining feeds: "), 10000);
                Phone.Tap("CAN");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Error while obtaining feeds: ", output.ToString());
            Assert.IsType<BitRateCalculator.Pages.CAN.Page3_CAN_Config_Page>(Phone.CurrentPage);
        }
    }
}
