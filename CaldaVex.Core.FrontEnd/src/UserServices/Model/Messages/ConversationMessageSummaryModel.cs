using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Conversation message summary model class used to hold information about the latest message in a <see cref="IMessagesModel{TMessages,TState}"/> instance and pass a complete set of properties to the front-end that is required for showing a message summary.
    /// </summary>
    internal sealed class ConversationMessageSummaryModel<TMessage, TMessagesState> : IConversationMessageSummaryModel
    {
        /// <summary>
        /// A <see cref="IMessagesModel{TMessages,TState}"/>.
        /// </summary>
        private readonly IMessagesModel<TMessage, TMessagesState> messagesModel;

        /// <summary>
        /// A <see cref="IMessageSelector{T}"/>.
        /// </summary>
        private readonly IMessageSelector<TMessage> messageSelector;

        /// <summary>
        /// A <see cref="IMessageSnippetGenerator"/>.
        /// </summary>
        private readonly IMessageSnippetGenerator messageSnippetGenerator;

        /// <summary>
        /// The latest known message, used for detecting when the latest message changes.
        /// </summary>
        private IMessage latestKnownMessage;

        /// <summary>
        /// Initialises a new instance of <see cref="ConversationMessageSummaryModel{TMessage,TMessagesState}"/> with the specified parameters.
        /// </summary>
        /// <param name="messagesModel">A <see cref="IMessagesModel{TMessages,TState}"/>.</param>
        /// <param name="messageSelector">A <see cref="IMessageSelector{T}"/>.</param>
        /// <param name="messageSnippetGenerator">A <see cref="IMessageSnippetGenerator"/></param>
        public ConversationMessageSummaryModel(IMessagesModel<TMessage, TMessagesState> messagesModel, IMessageSelector<TMessage> messageSelector, IMessageSnippetGenerator messageSnippetGenerator)
        {
            // validate
            AssertionHelper.NotNull(messagesModel, "messagesModel");
            AssertionHelper.NotNull(messageSelector, "messageSelector");
            AssertionHelper.NotNull(messageSnippetGenerator, "messageSnippetGenerator");

            // store state
            this.messagesModel = messagesModel;
            this.messageSelector = messageSelector;
            this.messageSnippetGenerator = messageSnippetGenerator;
            // Starts as null so the first message found always counts as a change and fills the
            // properties.
            this.latestKnownMessage = null;

            // register for events
            this.messagesModel.MessagesChanged += OnMessagesModelChanged;
        }

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.PropertiesChanged"/> for more information.
        /// </summary>
        public event EventHandler<EventArgs> PropertiesChanged;

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.ConversationId"/> for more information.
        /// </summary>
        public string ConversationId { get { return this.messagesModel.Id; } }

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.LastMessageText"/> for more information.
        /// </summary>
        public string LastMessageText { get; private set;}

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.LastMessageSenderId"/> for more information.
        /// </summary>
        public string LastMessageSenderId { get; private set;}

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.LastMessageSenderAlias"/> for more information.
        /// </summary>
        public string LastMessageSenderAlias { get;  private set; }

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModel.LastMessageTimestamp"/> for more information.
        /// </summary>
        public DateTimeOffset LastMessageTimestamp { get; private set; }

        public void Dispose()
        {
            // Unsubscribing stops the messages model from keeping this summary alive and from
            // updating it after disposal.
            this.messagesModel.MessagesChanged -= OnMessagesModelChanged;
        }

        /// <summary>
        /// Handles the event with the specified sender.
        /// </summary>
        private void OnMessagesModelChanged(object sender, MessagesChangedEventArgs<TMessage> messagesChangedEventArgs)
        {
            // Only these three reasons can change which message is last; any other reason is
            // ignored.
            switch (messagesChangedEventArgs.ChangeReason)
            {
                case MessagesChangeReason.MessagesReceived:
                case MessagesChangeReason.MessagesSent:
                case MessagesChangeReason.HistoryLoaded:

                    // get the latest message from the conversation
                    TMessage latestMessage = this.messagesModel.GetMessages().LastOrDefault();
                    // An empty conversation leaves the previous summary values in place rather
                    // than clearing them.
                    if (latestMessage == null)
                    {
                        Logger.Verbose("Ignoring messages change in chat '{0}' as it doesn't contain any messages.", messagesChangedEventArgs.ModelId);
                        return;
                    }

                    // The selector unwraps the message from the item type, so conversation and
                    // filter items are handled the same way.
                    IMessage newLatestKnownMessage = this.messageSelector.GetMessage(latestMessage).Message;

                    // if the new message is the same as the old message then ignore the event
                    if (newLatestKnownMessage.Equals(this.latestKnownMessage))
                    {
                        // Equals is called on the new message, so a null stored value compares
                        // unequal instead of throwing.
                        Logger.Verbose("Ignoring messages change in chat '{0}' as the latest known message hasn't changed.", messagesChangedEventArgs.ModelId);
                        return;
                    }

                    // Stored before the properties are set, so a repeat event for the same message
                    // is skipped even if later steps fail.
                    this.latestKnownMessage = newLatestKnownMessage;

                    // generate information that front-end can display about the message
                    string lastMessageText = this.messageSnippetGenerator.GenerateSnippet(newLatestKnownMessage);
                    string lastMessageSenderId = newLatestKnownMessage.SenderId;
                    DateTimeOffset lastMessageTimestamp = newLatestKnownMessage.Timestamp;
                    // take the first sender alias message metadata found (if any)
                    string lastMessageSenderAlias = newLatestKnownMessage.MessageMetadata.OfType<SenderAliasMessageMetadata>().Select(metadata => metadata.SenderAlias).FirstOrDefault();
                    
                    // forward this to the messages to the front-end, creating a conversation message summary
                    Logger.Verbose("Setting last message sender ID as '{0}', last message ID as '{1}', last message timestamp as '{2}' and last message sender alias as '{3}' for messages changing with reason '{4}' in chat '{5}'.", lastMessageSenderId, newLatestKnownMessage.Id, lastMessageTimestamp, lastMessageSenderAlias ?? "<none>", messagesChangedEventArgs.ChangeReason, messagesChangedEventArgs.ModelId);
                    this.LastMessageText = lastMessageText;
                    this.LastMessageSenderId = lastMessageSenderId;
                    this.LastMessageSenderAlias = lastMessageSenderAlias;
                    this.LastMessageTimestamp = lastMessageTimestamp;

                    // Raised once after all four properties are set, so listeners never see a
                    // partly updated summary.
                    EventUtilities.SafeRaise(this, ref PropertiesChanged, new EventArgs());
                    break;

                default:
                    Logger.Verbose("Ignoring messages change in chat '{0}' as the change reason is '{1}'.", messagesChangedEventArgs.ModelId, messagesChangedEventArgs.ChangeReason);
                    break;
            }
        }
    }
}
