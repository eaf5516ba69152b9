/*
 * Answers message and story length queries for group chats only, using limits read from the
 * persistent chat server configuration of the currently resolved group chat endpoint. Every member
 * first rejects any chat type other than Group with ArgumentException. The limit lookups then need
 * a resolved endpoint with group chat services, while message length needs only a resolved
 * formatter. Both resolvers are read on each call rather than cached, so results follow whatever
 * endpoint and formatter are current, and calls made before they are available throw
 * InvalidOperationException.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides objects responsible for obtaining information about message limit lengths
    /// for instances of <see cref="ConnectorSession"/> when file transfers are enabled.
    /// </summary>
    internal sealed class GroupChatBasedMessageLengthLimitManager : IMessageLengthLimitManager
    {
        // Maximum length of a story title that will be assumed by the connecter.
        private const int MaxStoryTitleLength = 60;

        /// <summary>
        /// Read through Dependency at call time, and may yield null until an endpoint has been
        /// resolved.
        /// </summary>
        private readonly
        IDependencyResolver<IWrappedGroupChatEndpoint> endpointResolver;

        /// <summary>
        /// Supplies the formatter that turns message data into the outbound group chat form whose
        /// content length is measured.
        /// </summary>
        private readonly
        IDependencyResolver<IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage>> messageFormatterDependencyResolver;

        /// <summary>
        /// Initializes an instance of <see cref="GroupChatBasedMessageLengthLimitManager"/>
        /// with the specified group chat endpoint resolver and message formatter.
        /// </summary>
        /// <param name="endpointResolver">
        /// A dependency resolver providing instances of <see cref="IWrappedGroupChatEndpoint"/> in use
        /// by the connector.
        /// </param>
        /// <param name="messageFormatterDependencyResolver">
        /// Provider of instances of <see cref="IMessageFormatter{TMessageContent, TFormattedMessage}"/> used to
        /// format outbound group chat messages.
        /// </param>
        public GroupChatBasedMessageLengthLimitManager(IDependencyResolver<
                                                       IWrappedGroupChatEndpoint> endpointResolver,
                                                       IDependencyResolver<IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage>>
                                                       messageFormatterDependencyResolver)
        {
            AssertionHelper.NotNull(endpointResolver, nameof(endpointResolver));
            AssertionHelper.NotNull(messageFormatterDependencyResolver, nameof(messageFormatterDependencyResolver));

            this.endpointResolver = endpointResolver;
            this.messageFormatterDependencyResolver = messageFormatterDependencyResolver;
        }

        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            if (chatType != ChatType.Group)
            {
                throw new ArgumentException($"Stories cannot be sent to chats of type '{chatType}'.");
            }

            // The null-conditional catches both an unresolved endpoint and an endpoint whose group
            // chat services are not yet set.
            if (endpointResolver.Dependency?.GroupChatServices == null)
            {
                throw new InvalidOperationException("Cannot get max story length as the group chat endpoint has not been available.");
            }

            // Both descriptor values come from the server's story size limit, so stories are
            // bounded by a single server-configured number.
            return new MaxMessageLengthDescriptor(endpointResolver.Dependency.GroupChatServices.ServerConfiguration.StorySizeLimit,
                                                  endpointResolver.Dependency.GroupChatServices.ServerConfiguration.StorySizeLimit);
        }

        /// <summary>
        /// Returns the fixed 60 for group chats without consulting the endpoint, so it works even
        /// before the endpoint is available.
        /// </summary>
        public int GetMaxStoryTitleLength(ChatType chatType)
        {
            if (chatType != ChatType.Group)
            {
                throw new ArgumentException($"Stories cannot be sent to chats of type '{chatType}'.");
            }

            return MaxStoryTitleLength;
        }

        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            if (chatType != ChatType.Group)
            {
                throw new ArgumentException($"Messages cannot be sent to chats of type '{chatType}'.");
            }

            if (endpointResolver.Dependency?.GroupChatServices == null)
            {
                throw new InvalidOperationException("Cannot get max story length as the group chat endpoint has not been available.");
            }

            // Pairs the server's message size limit with its story size limit, so callers see both
            // bounds in one descriptor.
            return new MaxMessageLengthDescriptor(endpointResolver.Dependency.GroupChatServices.ServerConfiguration.MessageSizeLimit,
                                                  endpointResolver.Dependency.GroupChatServices.ServerConfiguration.StorySizeLimit);
        }

        /// <summary>
        /// Measures length after formatting, so the count reflects the formatted output rather than
        /// the raw input; the endpoint itself is not checked here.
        /// </summary>
        public int GetMessageLength(ChatType chatType, MessageData messageContent)
        {
            // Content is null-checked before the chat type, so a null message throws even for a
            // non-group chat.
            AssertionHelper.NotNull(messageContent, nameof(messageContent));

            if (chatType != ChatType.Group)
            {
                throw new ArgumentException($"Messages cannot be sent to chats of type '{chatType}'.");
            }

            var messageFormatter = messageFormatterDependencyResolver.Dependency;

            if (messageFormatter == null)
            {
                throw new InvalidOperationException("Cannot get message length as the group chat endpoint has not been available.");
            }

            var wrappedMessage = messageFormatter.Format(messageContent);

            // A formatted message with null content counts as length 0.
            return wrappedMessage.MessageContent?.Length ?? 0;
        }
    }
}
