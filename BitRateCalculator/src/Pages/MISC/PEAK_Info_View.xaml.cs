/*
 * Code-behind for an information page whose button handlers either push a feed page onto the
 * navigation stack, open external web pages through the device, or compose a support e-mail. A
 * back press first closes any open popups before normal back navigation.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.MISC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PEAK_Info_View : ContentPage
    {
        public PEAK_Info_View()
        {
            InitializeComponent();
        }

        private void Show_RssFeed_Page(object sender, EventArgs e)
        {
            // Pushing needs this page to be hosted in a NavigationPage; the task is not awaited.
            Navigation.PushAsync(new RSS_Feed.RssFeedView());
        }

        private void Goto_Twitter(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://twitter.com/ExampleVendor"));
        }

        private void Goto_Facebook(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.facebook.com/ExampleVendor"));
        }

        private void Goto_Youtube(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.youtube.com/user/examplevendor"));
        }

        private void VisitPeakWebSiteCommand(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("http://www.vendor.example"));
        }

        private void SendEmailToPeakSupport(object sender, EventArgs e)
        {
            var email = Plugin.Messaging.CrossMessaging.Current.EmailMessenger;
            // When the device cannot send e-mail the handler does nothing, with no message shown.
            if (email.CanSendEmail)
            {
                // Send simple e-mail to single receiver without attachments, bcc, cc etc.
                var emailMessage = new Plugin.Messaging.EmailMessageBuilder()
                                       .To("support@vendor.example")
                                       .Build();
                email.SendEmail(emailMessage);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so only the popups close and this page
            // stays.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
                return true;
            }
            // With no popups open, default back handling runs.
            return base.OnBackButtonPressed();
        }
    }
}
