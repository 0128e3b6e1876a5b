// Replacement of the Xam.Plugins.Messaging package, written from its callers.
namespace Plugin.Messaging
{
    /// <summary>
    /// Entry point of the messaging services; only mail is used.
    /// </summary>
    public sealed class CrossMessaging
    {
        private CrossMessaging()
        {
        }

        public static CrossMessaging Current { get; } = new CrossMessaging();

        public EmailMessenger EmailMessenger { get; } = new EmailMessenger();
    }
}
