// Replacement of the Xam.Plugins.Messaging package, written from its callers.
namespace Plugin.Messaging.Abstractions
{
    /// <summary>
    /// A mail as EmailMessageBuilder builds it; unset parts are null.
    /// </summary>
    public interface IEmailMessage
    {
        string To { get; }

        string Subject { get; }

        string Body { get; }

        string AttachmentPath { get; }

        string AttachmentContentType { get; }
    }
}
