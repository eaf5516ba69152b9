/*
 * Creates a ConversationMessagesModel for each conversation from a fixed set of shared
 * dependencies. The constructor checks and stores those dependencies and creates a single
 * MessageIdManager. Every model this factory instance produces shares that manager, along with the
 * same connector, capabilities, users model, item comparer and chat type resolver.
 * CreateConversationMessagesModel adds the parts that differ per call. These are a fresh inbound
 * transformer bound to the file download session and the conversation ID, and a fresh outbound
 * content transformer. Models are ordered with MessageTimestampComparer.Instance.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// A default implementation.
    /// </summary>
    internal sealed class ConversationMessagesModelFactory : IConversationMessagesModelFactory
    {
        #region Private members
        /// <summary>
        /// Shared by every model this factory creates.
        /// </summary>
        private readonly   IShimmableConnector                                    connector;
        private readonly   IUserModelCollection                                   usersModel;
        private readonly   ICapabilities                                            capabilities;
        /// <summary>
        /// Assigned from a new MessageIdManager in the constructor, not taken from the caller.
        /// </summary>
        private readonly   IMessageIdManager                                        messageIdManager;
        private readonly   IInboundMessageTransformerFactory                        inboundMessageTransformerFactory;
        private readonly   IOutboundMessageTransformerFactory                       outboundMessageTransformerFactory;
        /// <summary>
        /// Fixed for the factory's lifetime and handed to the inbound transformer factory on every
        /// model creation.
        /// </summary>
        private readonly   string                                                   fileDownloadSessionId;
        /// <summary>
        /// Passed to each model ahead of the timestamp comparer.
        /// </summary>
        private readonly   IComparer<ConversationMessageItem>                       conversationMessageItemComparer;
        private readonly   IChatTypeResolver                                        chatTypeResolver;
        #endregion
        
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connector">The connector to use.</param>
        /// <param name="usersModel">The user model collection to use.</param>        
        /// <param name="capabilities">The conversation capabilities manager</param>
        /// <param name="inboundMessageTransformerFactory">The inbound message transformer factory.</param>
        /// <param name="outboundMessageTransformerFactory">The outbound message transformer factory.</param>
        /// <param name="fileDownloadSessionId">The file download session ID.</param>
        /// <param name="conversationMessageItemComparer">The conversation message item comparer.</param>
        /// <param name="chatTypeResolver">The chat type resolver to use.</param>
        public ConversationMessagesModelFactory(
            IShimmableConnector                                connector,
            IUserModelCollection                               usersModel,
            ICapabilities                                       capabilities,
            IInboundMessageTransformerFactory                   inboundMessageTransformerFactory,
            IOutboundMessageTransformerFactory                  outboundMessageTransformerFactory,
            string                                              fileDownloadSessionId,
            IComparer<ConversationMessageItem>                  conversationMessageItemComparer,
            IChatTypeResolver                                    chatTypeResolver)
        {
            // Every dependency is required. For fileDownloadSessionId only null is rejected here,
            // so an empty string passes this check.
            AssertionHelper.NotNull(connector,                              "connector");
            AssertionHelper.NotNull(usersModel,                             "usersModel");
            AssertionHelper.NotNull(capabilities,                            "capabilities");
            AssertionHelper.NotNull(inboundMessageTransformerFactory,       "inboundMessageTransformerFactory");
            AssertionHelper.NotNull(outboundMessageTransformerFactory,      "outboundMessageTransformerFactory");
            AssertionHelper.NotNull(fileDownloadSessionId,                  "fileDownloadSessionId");
            AssertionHelper.NotNull(conversationMessageItemComparer,        "conversationMessageItemComparer");
            AssertionHelper.NotNull(chatTypeResolver,                        "chatTypeResolver");

            this.connector                          = connector;
            this.usersModel                         = usersModel;
            this.capabilities                        = capabilities;
            this.inboundMessageTransformerFactory   = inboundMessageTransformerFactory;
            this.outboundMessageTransformerFactory  = outboundMessageTransformerFactory;
            // One instance per factory, so all conversations created through this factory use the
            // same ID manager.
            messageIdManager                        = new MessageIdManager();
            this.fileDownloadSessionId              = fileDownloadSessionId;
            this.conversationMessageItemComparer    = conversationMessageItemComparer;
            this.chatTypeResolver                    = chatTypeResolver;
        }
        #endregion

        #region IConversationMessagesModelFactory Members

        /// <see cref="IConversationMessagesModelFactory.CreateConversationMessagesModel"/>
        public IConversationMessagesModel CreateConversationMessagesModel(string conversationId, string connectorConversationId, int maxMessageCount)
        {
            // Both IDs must be non-empty, matching the checks in the collection that calls this
            // method.
            AssertionHelper.NotNullOrEmpty(conversationId,          "conversationId");
            AssertionHelper.NotNullOrEmpty(connectorConversationId, "connectorConversationId");

            // The inbound transformer is keyed by conversationId, not connectorConversationId, so
            // file links are built against the conversation ID.
            IMessageTransformer     inboundMessageTransformer  = inboundMessageTransformerFactory .CreateMessageTransformer(fileDownloadSessionId, conversationId);
            // The outbound transformer takes no per-conversation input. A new one is still created
            // for each model.
            IMessageContentTransformer   outboundMessageTransformer = outboundMessageTransformerFactory.CreateMessageContentTransformer();

            // Note that we want the client to order the messages by timestamp and not receive time, because the user experience
            // suffers dramatically if the ordering is not the same as the timestamps (which of course is the most logical order too).
            return new ConversationMessagesModel(
                conversationId,
                connectorConversationId,
                maxMessageCount,
                connector,
                capabilities,
                usersModel,
                messageIdManager,
                conversationMessageItemComparer,
                MessageTimestampComparer.Instance,
                inboundMessageTransformer,
                outboundMessageTransformer,
                chatTypeResolver);
        }
        #endregion
    }
}
