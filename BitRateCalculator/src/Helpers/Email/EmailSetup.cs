using System.IO;
using Plugin.Messaging;

namespace BitRateCalculator.Helpers.Email
{
    /// <summary>
    /// Mails a result through the phone's mail composer.
    /// </summary>
    public static class EmailSetup
    {
        /// <summary>
        /// Opens a mail with the body and the file attached; its subject names the calculation by
        /// the file's name.
        /// </summary>
        public static void SendMail(string file, string body)
        {
            var emailMessenger = CrossMessaging.Current.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                var email = new EmailMessageBuilder()
                                .Subject("Bit rate calculation " + Path.GetFileNameWithoutExtension(file))
                                .Body(body)
                                .WithAttachment(file, "text/csv")
                                .Build();
                emailMessenger.SendEmail(email);
            }
            else
            {
                Globals.LongAlert("No e-mail client available to send the results");
            }
        }
    }
}
