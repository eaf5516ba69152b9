using System;

using CaldaVex.Core.FrontEnd.UserServices.Delta.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Delta.ClientPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration;
using CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// A class to represent the changes in the user model.
    /// </summary>
    internal sealed class SessionDelta : ISessionDelta, IDisposable
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="SessionDelta" /> class.
        /// </summary>
        /// <param name="sessionModel">
        ///     A <see cref="ISessionModel" /> instance representing the previous view of the user model.
        /// </param>
        /// <param name="conversationMessagesDeltaFactory">
        ///     A <see cref="IConversationMessagesDeltaFactory" /> instance.
        /// </param>
        /// <param name="notificationPreferencesDeltaFactory">
        ///     A delta factory for <see cref="INotificationPreferencesDelta"/> instances.
        /// </param>
        public SessionDelta(
            ISessionModel sessionModel,
            IConversationMessagesDeltaFactory conversationMessagesDeltaFactory,
            INotificationPreferencesDeltaFactory notificationPreferencesDeltaFactory,
            IGroupParticipantsDeltaFactory groupParticipantsDeltaFactory)
        {
            // The group participants factory is not asserted here, so a null one is passed on to
            // the group participants collection as is.
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(conversationMessagesDeltaFactory, "conversationMessagesDeltaFactory");
            AssertionHelper.NotNull(notificationPreferencesDeltaFactory, "notificationPreferencesDeltaFactory");

            // The desktop contact and group models are exposed as they stand rather than wrapped
            // in a delta.
            this.DesktopContacts = sessionModel.DesktopContacts;
            this.DesktopGroups = sessionModel.DesktopGroups;
            this.ClientPreferences = new ClientPreferencesDelta(sessionModel.ClientPreferences); 

            // Conversation messages are built before the filter messages collection because that
            // collection is given this instance and reads from it.
            this.ConversationMessages =
                new ConversationMessagesDeltaCollection(
                    sessionModel.ConversationMessages,
                    sessionModel.PrivateChatStates,
                    conversationMessagesDeltaFactory);

            this.PrivateChatStates =
                new PrivateChatStateDeltaCollection(sessionModel.PrivateChatStates);

            // Conversation unread counts use a factory built over the private chat states, while
            // filter unread counts use the plain factory; the strings name each collection.
            this.ConversationUnreadCounts =
                new UnreadCountDeltaCollection(
                    sessionModel.ConversationUnreadCounts,
                    new ConversationUnreadCountDeltaFactory(sessionModel.PrivateChatStates),
                    "conversation");

            // Filter messages depend on the conversation messages delta assigned above, so this
            // assignment must stay after it.
            this.FilterMessages =
                new FilterMessagesDeltaCollection(
                    sessionModel.FilterMessages,
                    sessionModel.FilterSettings,
                    this.ConversationMessages);

            this.FilterUnreadCounts =
                new UnreadCountDeltaCollection(
                    sessionModel.FilterUnreadCounts,
                    new UnreadCountDeltaFactory(),
                    "filter");

            this.Hashtags =
                new HashtagDeltaCollection(
                    sessionModel.Hashtags,
                    new HashtagDeltaFactory());

            this.MultipartyChats =
                new MultipartyChatDeltaCollection(
                    sessionModel.MultipartyChats,
                    "multiparty",
                    new MultipartyChatDeltaFactory());

            this.Groups =
                new GroupDeltaCollection(
                    sessionModel.Groups,
                    new GroupDeltaFactory(),
                    "groups");

            // The notification preferences delta comes from the injected factory rather than being
            // constructed directly, unlike most deltas here.
            this.NotificationPreferencesDelta =
                notificationPreferencesDeltaFactory.CreateNotificationPreferencesDelta(
                    sessionModel.NotificationPreferences);

            this.ConversationMessageSummaries =
                new ConversationMessageSummaryDeltaCollection(
                    sessionModel.ConversationMessageSummaries);

            // The user utilities instance is created once per session delta and handed to the user
            // factory.
            var userDeltaUtilities = new UserDeltaUtilities();
            // Each delta below is built from the matching part of the previous session model; the
            // session model must therefore expose every one of these parts.
            this.Users =
                new UserDeltaCollection(
                    sessionModel.Users,
                    new UserDeltaFactory(userDeltaUtilities));

            this.ConversationComposingStates =
                new ConversationComposingStateDeltaCollection(
                    sessionModel.ConversationComposingStates,
                    new ConversationComposingStateDeltaFactory());

            this.ContactsDelta =
                new ContactsDelta(
                    sessionModel.Contacts);

            this.MultipartyChatParticipants =
                new MultipartyChatParticipantsCollection(
                    sessionModel.MultipartyChatParticipants,
                    new MultipartyChatParticipantsDeltaFactory(),
                    "multiparty participants");

            this.Calls =
                new CallDeltaCollection(
                    sessionModel.Calls,
                    new CallDeltaFactory());

            this.SessionConfigurationDelta =
                new SessionConfigurationDelta(
                    sessionModel.SessionConfigurationModel,
                    new SessionConfigurationDeltaUtilities());

            this.Folders =
                new FoldersDelta(
                    sessionModel.Folders);

            // The group participants collection uses the injected factory; every other collection
            // factory is created here.
            this.GroupParticipants =
                new GroupParticipantsDeltaCollection(
                    sessionModel.GroupParticipants,
                    groupParticipantsDeltaFactory);

            this.GroupAliases =
                new GroupAliasDeltaCollection(
                    sessionModel.GroupAliases,
                    new GroupAliasDeltaFactory());
        }

        /// <summary>
        /// Gets a <see cref="IClientPreferencesDelta" /> instance representing the changes to the preferences collection.
        /// </summary>
        public IClientPreferencesDelta ClientPreferences
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IConversationMessagesDeltaCollection{T}" /> instance representing the changes to the conversation messages collection.
        /// </summary>
        public IConversationMessagesDeltaCollection<object> ConversationMessages
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IPrivateChatStateDeltaCollection" /> instance representing the changes to the unread count collection.
        /// </summary>
        public IPrivateChatStateDeltaCollection PrivateChatStates
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IConversationComposingStateDeltaCollection" /> instance representing the changes to the conversations currently being composed.
        /// </summary>
        public IConversationComposingStateDeltaCollection ConversationComposingStates
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IConversationMessageSummaryDeltaCollection" /> instance representing the changes to the conversation message summary collection.
        /// </summary>
        public IConversationMessageSummaryDeltaCollection ConversationMessageSummaries
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IUnreadCountDeltaCollection{UnreadCountChangeReason}" /> instance representing the changes to the conversation unread count collection.
        /// </summary>
        public IUnreadCountDeltaCollection<UnreadCountChangeReason> ConversationUnreadCounts
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IFilterMessagesDeltaCollection" /> instance representing the changes to the filter messages collection.
        /// </summary>
        public IFilterMessagesDeltaCollection FilterMessages
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IUnreadCountDeltaCollection{UnreadCountChangeReason}" /> instance representing the changes to the filter unread count collection.
        /// </summary>
        public IUnreadCountDeltaCollection<UnreadCountChangeReason> FilterUnreadCounts
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IHashtagDeltaCollection" /> instance representing the changes to the hashtags collection.
        /// </summary>
        public IHashtagDeltaCollection Hashtags
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IMultipartyChatDeltaCollection" /> instance representing the changes in the multiparty chat collection.
        /// </summary>
        public IMultipartyChatDeltaCollection MultipartyChats
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IGroupDeltaCollection" /> instance representing the changes in the groups collection.
        /// </summary>
        public IGroupDeltaCollection Groups
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="IGroupParticipantsDeltaCollection"/> for the group participants maintained by the session.
        /// </summary>
        public IGroupParticipantsDeltaCollection GroupParticipants
        {
            get;
        }

        /// <summary>
        /// Gets a <see cref="INotificationPreferencesDelta" /> instance representing the changes in the notification preferences.
        /// </summary>
        public INotificationPreferencesDelta NotificationPreferencesDelta
        {
            get;
        }

        public IUserDeltaCollection Users
        {
            get;
        }

        public IDesktopEntitiesModel DesktopContacts
        {
            get;
        }

        public IDesktopEntitiesModel DesktopGroups
        {
            get;
        }

        public IContactsDelta ContactsDelta
        {
            get;
        }

        public IMultipartyChatParticipantsDeltaCollection MultipartyChatParticipants
        {
            get;
        }

        public ICallDeltaCollection Calls
        {
            get;
        }

        public ISessionConfigurationDelta SessionConfigurationDelta
        {
            get;
        }

        /// <summary>
        /// Gets a delta representing changes to the set of group aliases
        /// maintained by the session.
        /// </summary>
        public IGroupAliasDeltaCollection GroupAliases
        {
            get;
        }

        /// <summary>
        /// Releases every delta this instance built, each once. The desktop models are not released
        /// because they belong to the session model, not to this delta.
        /// </summary>
        public void Dispose()
        {
            this.Users.Dispose();
            this.Groups.Dispose();
            // Conversation messages are released after users and groups but before filter
            // messages, which were built over them.
            this.ConversationMessages.Dispose();
            this.PrivateChatStates.Dispose();
            this.ConversationUnreadCounts.Dispose();
            this.FilterMessages.Dispose();
            this.FilterUnreadCounts.Dispose();
            this.Hashtags.Dispose();
            this.MultipartyChats.Dispose();
            this.MultipartyChatParticipants.Dispose();
            this.ClientPreferences.Dispose();
            this.NotificationPreferencesDelta.Dispose();
            this.ConversationComposingStates.Dispose();
            this.ConversationMessageSummaries.Dispose();
            this.ContactsDelta.Dispose();
            this.Calls.Dispose();
            this.SessionConfigurationDelta.Dispose();
            this.Folders.Dispose();
            this.GroupParticipants.Dispose();
            this.GroupAliases.Dispose();
        }

        /// <summary>
        /// Folders is declared after Dispose but is still released there with the other deltas.
        /// </summary>
        public IFoldersDelta Folders
        {
            get;
        }
    }
}
