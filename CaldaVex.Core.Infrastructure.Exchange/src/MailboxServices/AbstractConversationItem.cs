namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Base class that implements conversation item.
    /// </summary>
    public abstract class AbstractConversationItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractConversationItem" /> class.
        /// </summary>
        /// <param name="id">The ID of the conversation item</param>
        /// <param name="conversationIndex">The conversation index as a byte array.</param>
        /// <param name="conversationXml">The conversation XML.</param>
        protected AbstractConversationItem(string id, IEnumerable<byte> conversationIndex, string conversationXml)
        {
            // Only the ID is required to be non-empty; the index and XML may be empty but not
            // null, so items read back from the history folder need no addresses or body.
            AssertionHelper.NotNullOrEmpty(id, "id");
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");
            AssertionHelper.NotNull(conversationXml, "conversationXml");
            this.Id = id;
            this.ConversationIndex = conversationIndex;
            this.ConversationXml = conversationXml;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractConversationItem" /> class.
        /// </summary>
        /// <param name="toAddresses">The collection of to addresses.</param>
        /// <param name="fromAddress">The from address.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="conversationIndex">The conversation index as a byte array.</param>
        /// <param name="conversationXml">The conversation XML.</param>
        /// <param name="body">Body of the conversation.</param>
        /// <param name="isIncoming">If true, the request is incoming; if false, the request is outgoing.</param>
        /// <param name="previewMessage">Message to use as the preview in Outlook over the requested conversation.</param>
        /// <param name="remoteUserIds">The user ids of the remote users participating in the conversation; leave this empty for sent
        /// conversations where the sender added themselves to see recents. Otherwise, populate it with the URIs of the remote participant.</param>
        /// <param name="chatType">The type of chat participation between participants in this chat.</param>
        protected AbstractConversationItem(IEnumerable<EmailAddressDetails> toAddresses, EmailAddressDetails fromAddress, string subject, string body,

                                           IEnumerable<byte> conversationIndex, string conversationXml, bool isIncoming, string previewMessage, IEnumerable<string> remoteUserIds,
                                           ArchivedConversationType chatType, string conferenceUri)
        {
            // Every reference argument but the conference URI is checked for null, so
            // ConferenceUri alone may be null on an item built with this constructor.
            AssertionHelper.NotNull(toAddresses, "toAddresses");
            AssertionHelper.NotNull(fromAddress, "fromAddress");
            AssertionHelper.NotNull(subject, "subject");
            AssertionHelper.NotNull(body, "body");
            AssertionHelper.NotNull(conversationIndex, "conversationIndex");
            AssertionHelper.NotNull(conversationXml, "conversationXml");
            AssertionHelper.NotNull(previewMessage, "previewMessage");
            // An empty collection passes this check and is the expected value for sent
            // conversations where the sender added themselves to see recents.
            AssertionHelper.NotNull(remoteUserIds, "remoteUserIds");
            this.ToAddresses = toAddresses;
            this.FromAddress = fromAddress;
            this.Subject = subject;
            this.Body = body;
            this.ConversationIndex = conversationIndex;
            this.ConversationXml = conversationXml;
            this.IsIncoming = isIncoming;
            this.PreviewMessage = previewMessage;
            this.RemoteUserIds = remoteUserIds;
            // The parameter name differs from the property it fills; chatType is stored as
            // ConversationType.
            this.ConversationType = chatType;
            this.ConferenceUri = conferenceUri;
        }

        /// <summary>
        /// Gets the ID of this conversation.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the type of the conversation.
        /// </summary>
        public ArchivedConversationType ConversationType { get; }

        /// <summary>
        /// Gets the conference URI.
        /// </summary>
        public string ConferenceUri { get;  }

        /// <summary>
        /// Gets from address.
        /// </summary>
        public EmailAddressDetails FromAddress { get; }

        /// <summary>
        /// Gets to addresses.
        /// </summary>
        public IEnumerable<EmailAddressDetails> ToAddresses { get; }

        /// <summary>
        /// Gets body of the conversation in HTML.
        /// </summary>
        public string Body { get; }

        /// <summary>
        /// Gets subject of the conversation.
        /// </summary>
        public string Subject { get; }

        /// <summary>
        /// Gets conversation as an XML string.
        /// </summary>
        public string ConversationXml { get; }

        /// <summary>
        /// Gets conversation index (the time at which the conversation occured).
        /// </summary>
        public IEnumerable<byte> ConversationIndex { get; }

        /// <summary>
        /// Gets the URIs of the remote contacts participating in the conversation, if known. Will be empty for conversations
        /// archived by a sender where the recipient did not use the sender's contact card to start the chat, or for sent conversations;
        /// will be populated for recipient conversations, as well as for sent conversations started using an existing conversation.
        /// </summary>
        public IEnumerable<string> RemoteUserIds { get; }

        /// <summary>
        /// Gets a value indicating whether this conversation is an incoming message.
        /// </summary>
        public bool IsIncoming { get; }

        /// <summary>
        /// Gets the message to use as this conversation's preview in Outlook if viewing the UCC items folder.
        /// </summary>
        public string PreviewMessage { get; }
    }
}
