/*
 * Adapts the platform's persistent chat services to IWrappedGroupChatServices by turning their
 * Begin/End pairs into tasks and converting each platform result into wrapped types. The
 * constructor builds the configuration, user and room-management wrappers once and copies the
 * server time, so those properties do not change afterwards. Most operations run inside
 * ExceptionWrappingHelper. The history query completes through its own end handler, which uses
 * reflection to read the raw reply and to build messages through a non-public constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.Management;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.Management;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// Wrapped class around <see cref="PersistentChatServices"/>.
    /// </summary>
    internal sealed class WrappedPersistentChatServices : IWrappedGroupChatServices
    {
        private readonly PersistentChatServices persistentChatServices;
        /// <summary>
        /// Looked up once per type: EndQueryChatHistory calls this private static GetReply with the
        /// async result and the endpoint to get the raw search reply.
        /// </summary>
        private static readonly MethodInfo GetReplyMethodInfo = typeof(PersistentChatServices).GetMethod("GetReply", BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Non-public ChatMessage constructor matched by its exact parameter list (id, content,
        /// rtf, author, alert flag, channel name, channel URI, time). EndQueryChatHistory passes
        /// its arguments in this same order, so changing one requires changing the other.
        /// </summary>
        private static readonly ConstructorInfo ChatMessageConstructorMethodInfo = typeof(ChatMessage).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(long), typeof(string), typeof(string), typeof(Uri), typeof(bool), typeof(string), typeof(Uri), typeof(DateTime) }, null);

        internal WrappedPersistentChatServices(PersistentChatServices persistentChatServices)
        {
            AssertionHelper.NotNull(persistentChatServices, nameof(persistentChatServices));
            this.persistentChatServices = persistentChatServices;
            // Copied once here, so ServerTimeUtc reports the time at construction rather than a
            // live value.
            ServerTimeUtc               = persistentChatServices.ServerTimeUtc;
            ServerConfiguration         = new WrappedPersistentChatServerConfiguration(this.persistentChatServices.ServerConfiguration);
            UserServices                = new WrappedUserServices(this.persistentChatServices);
            ChatRoomManagementServices  = new WrappedChatRoomManagementServices(this.persistentChatServices.ChatRoomManagementServices);
        }

        public string DomainName
        {
            get 
            { 
                return persistentChatServices.DomainName; 
            }
        }

        public IWrappedGroupChatServerConfiguration ServerConfiguration { get; }

        public DateTime ServerTimeUtc { get; }

        public IWrappedUserServices UserServices { get; }

        public IWrappedChatRoomManagementServices ChatRoomManagementServices { get; }

        public Task<ReadOnlyCollection<WrappedChatRoomSnapshot>> BrowseChatRoomsByCriteriaAsync(string criteria)
        {
            // Not routed through ExceptionWrappingHelper, so a failure surfaces from the
            // continuation as an AggregateException raised when Result is read. Each snapshot is
            // converted with UcmaToWrappedTypeConverter and copied into a list before it is
            // wrapped.
            return FromAsyncOperation<ReadOnlyCollection<ChatRoomSnapshot>, string, bool, bool, bool>.FromAsync
                (
                    persistentChatServices.BeginBrowseChatRoomsByCriteria,
                    persistentChatServices.EndBrowseChatRoomsByCriteria,
                    criteria,
                    false,
                    false,
                    false
                )
                .ContinueWith(
                    resultTask =>
                    new ReadOnlyCollection<WrappedChatRoomSnapshot>(
                        resultTask
                            .Result
                            .AsQueryable()
                            .Select(UcmaToWrappedTypeConverter.ToWrapped)
                            .ToList()));
        }

        public async Task<WrappedBrowseChatRoomByInvitationResult> BrowseChatRoomByInvitationsAsync(int lastInviteId)
        {
            // HandleBrowseChatRoomsByInvitationsCompleted serves as the End method so that the out
            // count of remaining invitations can be captured along with the list.
            return await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<WrappedBrowseChatRoomByInvitationResult>.Factory.FromAsync(
                    persistentChatServices.BeginBrowseChatRoomsByInvitations,
                    HandleBrowseChatRoomsByInvitationsCompleted,
                    lastInviteId,
                    null));
        }

        public async Task<ReadOnlyCollection<WrappedChatHistoryResult>> QueryChatHistoryAsync(ICollection<Uri> chatRooms, WrappedChatHistoryQueryOptions query)
        {
            // Both arguments are checked before any request starts, and query is converted to the
            // platform's options with ToUcma at call time.
            AssertionHelper.NotNull(chatRooms, nameof(chatRooms));
            AssertionHelper.NotNull(query, nameof(query));

            return await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<ReadOnlyCollection<WrappedChatHistoryResult>>.Factory.FromAsync(
                    persistentChatServices.BeginQueryChatHistory,
                    EndQueryChatHistory,
                    chatRooms,
                    query.ToUcma(),
                    null));
        }

        public async Task<IWrappedChatPreferenceBundle> GetChatPreferenceBundleAsync(string label)
        {
            AssertionHelper.NotNullOrEmpty(label, nameof(label));
            var result = await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<PersistentChatPreferenceBundle>.Factory.FromAsync(
                    persistentChatServices.BeginGetPreferenceBundle,
                    persistentChatServices.EndGetPreferenceBundle,
                    label,
                    0,
                    true,
                    null));
            
            // A null reply yields null rather than an empty bundle. Otherwise the bundle is
            // rebuilt from the requested label and the reply's sequence id and data.
            return result == null ? null : new WrappedPersistentChatPreferenceBundle(new PersistentChatPreferenceBundle(label, result.SequenceId, result.Data));
        }

        public async Task<int> SetChatPreferenceBundleAsync(string label, int sequenceId, string data)
        {
            // No argument checks are made here, unlike GetChatPreferenceBundleAsync. The values go
            // straight into the platform bundle, and the int from the end call is returned
            // unchanged.
            var groupChatPreferenceBundle = new PersistentChatPreferenceBundle(label, sequenceId, data);

            return await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                        () => Task<int>.Factory.FromAsync(
                            persistentChatServices.BeginSetPreferenceBundle,
                            persistentChatServices.EndSetPreferenceBundle,
                            groupChatPreferenceBundle,
                            null));
        }

        private WrappedBrowseChatRoomByInvitationResult HandleBrowseChatRoomsByInvitationsCompleted(IAsyncResult result)
        {
            int remaining;
            // Arguments are evaluated left to right, so remaining is set by the End call before it
            // is read. Select is deferred, so each invitation is converted with ToWrapped only
            // when the sequence is enumerated.
            return new WrappedBrowseChatRoomByInvitationResult(
                persistentChatServices.EndBrowseChatRoomsByInvitations(result, out remaining)
                    .Select(invitation => invitation.ToWrapped()), remaining);
        }

        private ReadOnlyCollection<WrappedChatHistoryResult> EndQueryChatHistory(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException(nameof(asyncResult));
            }
            // GetReply completes the operation and returns the raw reply, whose results are read
            // directly below.
            var reply = (BackChatSearchReplyMessage)GetReplyMethodInfo.Invoke(null, new object[] { asyncResult, persistentChatServices.Endpoint });

            var resultList = new List<WrappedChatHistoryResult>();

            // A null Results list gives an empty collection rather than an error.
            if (reply.Results != null)
            {
                foreach (var result in reply.Results)
                {
                    // Results whose Messages list is null are skipped entirely, so the output can
                    // be shorter than the reply. For example, three results with one null Messages
                    // list give two entries.
                    if (result.Messages != null)
                    {
                        // Each raw message becomes a ChatMessage through the reflected constructor
                        // and takes the channel name from the enclosing result. ToList runs every
                        // constructor call immediately, before the messages are converted to
                        // WrappedChatMessage below.
                        var messages =
                            result.Messages.Select(
                                message =>
                                    (ChatMessage) ChatMessageConstructorMethodInfo.Invoke(System.Reflection.BindingFlags.CreateInstance, null, new object[]
                                    {
                                        message.MessageId,
                                        message.Content,
                                        message.Rtf,
                                        message.AuthorUri,
                                        message.Alert,
                                        result.ChannelName,
                                        message.ChannelUri,
                                        message.OriginalTimeFromMessage,
                                    }, CultureInfo.InvariantCulture)).ToList();

                        // Each entry keeps the result's channel name and URI, its
                        // ExceededServerLimit flag and its SearchResultsCount exactly as the reply
                        // reports them.
                        resultList.Add(
                            new WrappedChatHistoryResult(
                                result.ChannelName,
                                result.ChannelUri,
                                result.ExceededServerLimit,
                                new ReadOnlyCollection<WrappedChatMessage>(
                                    messages
                                        .Select(UcmaToWrappedTypeConverter.ToWrapped)
                                        .ToList()),
                                result.SearchResultsCount));
                    }
                }
            }

            return new ReadOnlyCollection<WrappedChatHistoryResult>(resultList);
        }
    }
}
