/*
 * Decides which subscriptions a web client session receives, based on the modality flags and chat
 * type resolver given at construction. GetGlobalSubscriptions always builds six core
 * subscriptions, then adds group-chat ones when GroupChat is set, instant-messaging ones when
 * InstantMessaging is set, and a calls subscription only when InstantMessaging and PrivateAudio
 * are both set. GetCompositeSubscription merges a caller-supplied set of subscriptions into a
 * CompositeSubscription wrapped in a MetadataFlushingSubscription. The session model, user info
 * manager and response generator come in with each call and are handed to the subscriptions; the
 * policy itself keeps only the flags and the resolver.
 */
#nullable disable
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.Web
{
    internal sealed class WebDeviceSubscriptionPolicy : IDeviceSubscriptionPolicy
    {
        /// <summary>
        ///     Defines the subscription policy for the web device.
        ///     Summary observers are preferred over composite observers so that clients can generically respond to status updates of and relationships
        ///     between entities. This permits the server to push relevant state in one transaction when subscribing to a composite observer.
        /// </summary>
        public WebDeviceSubscriptionPolicy(SupportedModalities supportedModalities, IChatTypeResolver chatTypeResolver)
        {
            // Only the resolver is null-checked, because the modality flags are an enum value; the
            // resolver is later handed to the multiparty conversation and chat info subscriptions.
            AssertionHelper.NotNull(chatTypeResolver, nameof(chatTypeResolver));

            this.supportedModalities = supportedModalities;
            this.chatTypeResolver = chatTypeResolver;
        }

        /// <summary>
        /// No definitions are requested up front, so this policy's subscriptions come only from
        /// GetGlobalSubscriptions and GetCompositeSubscription.
        /// </summary>
        public IEnumerable<ISubscriptionDefinition> InitialSubscriptionDefinitions => Enumerable.Empty<ISubscriptionDefinition>();

        public IEnumerable<ISubscription> GetGlobalSubscriptions(
            ISessionModel sessionModel,
            IUserInfoManager userInfoManager,
            IPersistentResponseGenerator responseGenerator)
        {
            // All three arguments are checked before any subscription is built, so a null argument
            // stops the call before anything is added.
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
            AssertionHelper.NotNull(userInfoManager, nameof(userInfoManager));
            AssertionHelper.NotNull(responseGenerator, nameof(responseGenerator));

            // These six are added whatever the modality flags, so a session with no flags set
            // still gets them.
            var results = new List<ISubscription>
                                 {
                                     new LocalUserSubscription(sessionModel.SessionState, userInfoManager, responseGenerator),
                                     new ClientPreferencesSubscription(responseGenerator),
                                     new GlobalConversationUnreadCountSubscription(responseGenerator, sessionModel),
                                     new ConversationMessagesSummarySubscription(sessionModel, userInfoManager, responseGenerator),
                                     new SessionConfigurationSubscription(responseGenerator),
                                     new AllUserInfoSubscription(sessionModel.SessionState, sessionModel.Contacts, sessionModel.PrivateChatStates, userInfoManager, responseGenerator)
                                 }
                .ToList();

            // HasFlag is true only when every bit of the given flag is set in the stored value.
            // With GroupChat, InstantMessaging and PrivateAudio all set, the list grows from 6 to
            // 12, then 17, then 18 subscriptions.
            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                results.AddRange(
                    EnumerableUtilities.CreateEnumerable<ISubscription>(
                        new GroupsSubscription(responseGenerator),
                        new GroupDirectorySubscription(responseGenerator),
                        new FilterSubscription(WellKnownFilters.LiveStream.FilterId, responseGenerator, userInfoManager, sessionModel),
                        new FilterSubscription(WellKnownFilters.MyMentions.FilterId, responseGenerator, userInfoManager, sessionModel),
                        new FilterUnreadCountSubscription(WellKnownFilters.MyMentions.FilterId, responseGenerator, sessionModel),
                        new AllHistorySearchSubscription(sessionModel.Groups, userInfoManager, responseGenerator)));
            }

            if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                results.AddRange(
                    EnumerableUtilities.CreateEnumerable<ISubscription>(
                        new GlobalPrivateChatStateSubscription(responseGenerator),
                        new ContactsSubscription(sessionModel.Contacts, sessionModel.PrivateChatStates, sessionModel.Users, responseGenerator),
                        new AllMultipartyConversationsSubscription(responseGenerator, userInfoManager, sessionModel, chatTypeResolver),
                        new MultipartyChatsSubscription(responseGenerator),
                        new AllMultipartyChatInfoSubscription(sessionModel.MultipartyChats, sessionModel.MultipartyChatParticipants, responseGenerator, userInfoManager, chatTypeResolver)));

                // The check sits inside the instant-messaging branch, so PrivateAudio alone,
                // without InstantMessaging, adds no calls subscription.
                if (supportedModalities.HasFlag(SupportedModalities.PrivateAudio))
                {
                    results.Add(new AllCallsSubscription(responseGenerator, sessionModel.Calls));
                }
            }

            return results;
        }

        public ISubscription GetCompositeSubscription(
            IEnumerable<ISubscription> subscriptions,
            ISessionModel sessionModel,
            IUserInfoManager userInfoManager,
            IPersistentResponseGenerator responseGenerator)
        {
            AssertionHelper.NotNull(subscriptions, nameof(subscriptions));
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
            AssertionHelper.NotNull(userInfoManager, nameof(userInfoManager));
            AssertionHelper.NotNull(responseGenerator, nameof(responseGenerator));

            // The given subscriptions are merged into one CompositeSubscription, and the outer
            // wrapper receives the same session model, user info manager and response generator
            // that were null-checked above.
            return new MetadataFlushingSubscription(new CompositeSubscription(subscriptions), sessionModel, userInfoManager, responseGenerator);
        }

        /// <summary>
        /// Both fields are set once in the constructor and only read afterwards.
        /// </summary>
        private readonly SupportedModalities supportedModalities;
        private readonly IChatTypeResolver chatTypeResolver;
    }
}
