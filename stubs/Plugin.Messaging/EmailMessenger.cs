// Plain stand-in for the phone's mail composer: it does not open a composer, it writes the mail into the outbox.
using System;
using System.Globalization;
using System.IO;
using Plugin.Messaging.Abstractions;

namespace Plugin.Messaging
{
    /// <summary>
    /// Sends a mail by writing it as a text file into $PHONE_STORAGE/Outbox (default
    /// phone-storage/Outbox under the working folder) and printing one line that says so.
    /// </summary>
    public sealed class EmailMessenger
    {
        public bool CanSendEmail => true;

        public void SendEmail(IEmailMessage email)
        {
            string storage = Environment.GetEnvironmentVariable("PHONE_STORAGE");
            string outbox = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(storage) ? "phone-storage" : storage, "Outbox"));
            Directory.CreateDirectory(outbox);
            string path = Path.Combine(outbox, "mail_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fffffff", CultureInfo.InvariantCulture) + ".txt");
            File.WriteAllText(path,
                "To: " + email.To + "\n"
                + "Subject: " + email.Subject + "\n"
                + "Attachment: " + email.AttachmentPath + (email.AttachmentContentType == null ? "" : " (" + email.AttachmentContentType + ")") + "\n"
                + "\n"
                + email.Body);
            Console.WriteLine("Mail composer: mail to " + email.To + " written to " + path);
        }
    }
}
