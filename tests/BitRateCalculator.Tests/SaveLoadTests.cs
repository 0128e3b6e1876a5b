/*
 * Drives the app with Phone taps to calculate CAN and CAN FD results, save them through the
 * file-name popup and load them again after a restart on the same storage. Listed reads the result
 * texts from the view models in SimpleIoc, so the texts read before saving can be compared with
 * those after loading. Other tests cover name clashes, mailing a saved file, and a results file
 * that cannot be read.
 */
using System;
using System.IO;
using System.Linq;
using BitRateCalculator.Pages;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Pages.MISC;
using BitRateCalculator.Services.Dependency;
using GalaSoft.MvvmLight.Ioc;
using Peak.Can.Bitrate;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class SaveLoadTests
    {
        /// <summary>
        /// Formats a bit timing as "BRP/TSEG1/TSEG2/SJW", for example "1/13/2/1", so CAN FD matches
        /// compare by value.
        /// </summary>
        static string Timing(SingleBitrate b) => $"{b.BRP}/{b.TSEG1}/{b.TSEG2}/{b.SJW}";

        /// <summary>
        /// The matches the current results page lists, one text per match.
        /// </summary>
        static string[] Listed() => Phone.CurrentPage is Page5_CANFD_Page
            ? SimpleIoc.Default.GetInstance<Page5_CANFD_ViewModel>().Matches
                .Select(m => $"{m.FrequencyString} {Timing(m.Result.Arbitration)} {Timing(m.Result.Data)}").ToArray()
            : SimpleIoc.Default.GetInstance<Page5_CAN_Config_ViewModel>().Matches
                .Select(m => $"{m.Frequency} {m.MatchDetails.BRP}/{m.MatchDetails.TSEG1}/{m.MatchDetails.TSEG2}/{m.MatchDetails.SJW}").ToArray();

        /// <summary>
        /// Enters 250 as the bit rate on the CAN page model and goes through the two following
        /// pages to Calculate.
        /// </summary>
        static void CalculateCan()
        {
            Phone.Tap("CAN");
            SimpleIoc.Default.GetInstance<Page3_CAN_Config_ViewModel>().TxtBitRate = "250";
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.Tap("Calculate");
        }

        /// <summary>
        /// The popup opened by Save is the last one on the stack, and the caller confirms or
        /// cancels it with a tap inside it.
        /// </summary>
        static FileNameView Save()
        {
            Phone.Tap("Save");
            return (FileNameView)PopupNavigation.Instance.PopupStack.Last();
        }

        /// <summary>
        /// Restarts the app on the same storage and loads the named file from the start screen.
        /// </summary>
        static void Load(string name)
        {
            // Passing the current storage keeps the saved files, while Start resets SimpleIoc, so
            // the matches must come from the file and not from earlier view models.
            Phone.Start(Phone.Storage);
            Phone.Tap("Load results");
            // Items are the file names without ".csv", as the Load calls below show.
            Phone.Descendants(Phone.CurrentPage).OfType<ListView>().Single().SelectedItem = name;
            Phone.Tap("Load");
        }

        [Fact]
        public void SavedResultsLoadWithTheSameMatches()
        {
            Phone.Start();
            CalculateCan();
            string[] can = Listed();
            Phone.Tap("OK", Save());
            Phone.Tap("Restart");
            Phone.Tap("CAN FD");
            SimpleIoc.Default.GetInstance<Page3_CANFD_ViewModel>().TxtNominalBitRate = "1000";
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.Tap("Calculate");
            string[] fd = Listed();
            Phone.Tap("OK", Save());

            // The expected names carry bit rates in bit/s. An entry of 250 gives CAN_250000, and
            // the CAN FD nominal entry of 1000 gives 1000000, with the data rate left as the page
            // offers it.
            Load("CAN_250000");
            Assert.IsType<Page5_CAN_Config_Page>(Phone.CurrentPage);
            // Without this check, two empty lists would compare equal and the round trip would
            // pass without any matches.
            Assert.NotEmpty(can);
            Assert.Equal(can, Listed());
            Load("CANFD_1000000_2000000");
            Assert.IsType<Page5_CANFD_Page>(Phone.CurrentPage);
            Assert.NotEmpty(fd);
            Assert.Equal(fd, Listed());
            // A successful load must leave no popup open.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void TakenNamesGiveTheNextFreeOneAndSendMailsTheFile()
        {
            Phone.Start();
            CalculateCan();
            Listed();
            Phone.Tap("OK", Save());
            // The first save takes CAN_250000 and the second takes CAN_250000_1, so the third
            // popup proposes the next free name, CAN_250000_2.
            Phone.Tap("OK", Save());
            FileNameView popup = Save();
            var name = SimpleIoc.Default.GetInstance<FileName_ViewModel>();
            Assert.Equal("CAN_250000_2", name.FileName);
            name.FileName = "CAN_250000_1";
            Assert.Contains("File name already exists!", Phone.Printed(() => Phone.Tap("OK", popup)));
            // The refused name keeps the same popup open, and nothing new is written.
            Assert.Same(popup, PopupNavigation.Instance.PopupStack.Single());
            // Ordering by length puts the base name before its suffixed copy, whatever order the
            // folder lists them in.
            Assert.Equal(new[] { "CAN_250000.csv", "CAN_250000_1.csv" },
                DependencyService.Get<IFolderPath>().GetListOfFiles().OrderBy(f => f.Length));

            // Cancelling leaves only the two saved files, and Send then mails the results shown on
            // the page.
            Phone.Tap("Cancel", popup);
            Phone.Tap("Send");
            string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(Phone.Storage, "Outbox")).Single());
            Assert.Contains("Subject: Bit rate calculation CAN_250000", mail);
            Assert.Contains("\n\nCAN bit rate calculation\nBit rate: 250000 bit/s", mail);
            // The attachment path lies between "Attachment: " and " (text/csv)" in the mail text.
            string attachment = mail.Split("Attachment: ")[1].Split(" (text/csv)")[0];
            Assert.StartsWith("Calculation;CAN\n", File.ReadAllText(attachment));
        }

        [Fact]
        public void UnreadableFileAlertsAndClosesThePopup()
        {
            Phone.Start();
            // The file sits in the results folder so it appears in the load list, but its content
            // is not a results file.
            File.WriteAllText(Path.Combine(DependencyService.Get<IFolderPath>().GetFolderPath(), "broken.csv"), "no results");

            Assert.Contains("Error while loading results: ", Phone.Printed(() => Load("broken")));
            // After the error, the app stays on the load page instead of going to a results page.
            Assert.IsType<LoadFileView>(Phone.CurrentPage);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }
    }
}
