/*
 * Gathers the deltas of one session behind a single disposable object, one property for each kind
 * of model. Per-conversation, per-filter, per-chat, per-group, per-user and per-call state comes
 * as delta collections. Client preferences, notification preferences, contacts, session
 * configuration and folders come as single deltas. The desktop contacts and groups come as models
 * rather than deltas. Every exposed delta is itself IDisposable.
 */
using CaldaVex.Core.FrontEnd.UserServices.Delta.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Delta.ClientPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration;
using CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    internal interface ISessionDelta : IDisposable
    {
        IClientPreferencesDelta ClientPreferences { get; }

        IConversationMessagesDeltaCollection<object> ConversationMessages { get; }

        IConversationMessageSummaryDeltaCollection ConversationMessageSummaries { get; }

        IPrivateChatStateDeltaCollection PrivateChatStates { get; }

        IConversationComposingStateDeltaCollection ConversationComposingStates { get; }

       
        /// <summary>
        /// Conversation and filter unread counts both use a collection typed with
        /// UnreadCountChangeReason, so their DeltaChanged metadata is that reason and not the plain
        /// object used by most other collections.
        /// </summary>
        IUnreadCountDeltaCollection<UnreadCountChangeReason> ConversationUnreadCounts { get; }

        IFilterMessagesDeltaCollection FilterMessages { get; }

        IUnreadCountDeltaCollection<UnreadCountChangeReason> FilterUnreadCounts { get; }

        IHashtagDeltaCollection Hashtags { get; }

        IMultipartyChatDeltaCollection MultipartyChats { get; }
      
        /// <summary>
        /// This collection is revertable as a whole and also per multiparty chat ID with a given
        /// update.
        /// </summary>
        IMultipartyChatParticipantsDeltaCollection MultipartyChatParticipants { get; }

        IGroupDeltaCollection Groups { get; }

        IGroupParticipantsDeltaCollection GroupParticipants { get; }

        IUserDeltaCollection Users { get; }

        /// <summary>
        /// DesktopContacts and DesktopGroups are models, not deltas; the persistent response
        /// generator's desktop flushes describe their exact content for down-sync.
        /// </summary>
        IDesktopEntitiesModel DesktopContacts { get; }

        IDesktopEntitiesModel DesktopGroups { get; }

        INotificationPreferencesDelta NotificationPreferencesDelta { get; }

        IContactsDelta ContactsDelta { get; }

        /// <summary>
        /// Calls reverts through a map from call ID to that call's updates.
        /// </summary>
        ICallDeltaCollection Calls { get; }

        ISessionConfigurationDelta SessionConfigurationDelta { get; }

        IFoldersDelta Folders { get; }

        IGroupAliasDeltaCollection GroupAliases { get; }
    }
}
