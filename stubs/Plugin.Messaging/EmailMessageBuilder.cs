// Replacement of the Xam.Plugins.Messaging package, written from its callers.
using Plugin.Messaging.Abstractions;

namespace Plugin.Messaging
{
    /// <summary>
    /// Builds a mail step by step; each call returns the builder and a repeated call replaces the earlier value.
    /// </summary>
    public sealed class EmailMessageBuilder
    {
        private readonly EmailMessage _message = new EmailMessage();

        public EmailMessageBuilder To(string to)
        {
            _message.To = to;
            return this;
        }

        public EmailMessageBuilder Subject(string subject)
        {
            _message.Subject = subject;
            return this;
        }

        public EmailMessageBuilder Body(string body)
        {
            _message.Body = body;
            return this;
        }

        /// <summary>
        /// Attaches the file at filePath, of the given MIME type (e.g. "text/csv").
        /// </summary>
        public EmailMessageBuilder WithAttachment(string filePath, string contentType)
        {
            _message.AttachmentPath = filePath;
            _message.AttachmentContentType = contentType;
            return this;
        }

        public IEmailMessage Build()
        {
            return _message;
        }

        private sealed class EmailMessage : IEmailMessage
        {
            public string To { get; set; }

            public string Subject { get; set; }

            public string Body { get; set; }

            public string AttachmentPath { get; set; }

            public string AttachmentContentType { get; set; }
        }
    }
}
