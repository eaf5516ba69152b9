namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;

    using Model.Calls;
    using Model.ComposingStates;
    using Model.Desktop;
    using Model.Favorites;
    using Model.Filters;
    using Model.Hashtags;
    using Model.Messages;
    using Model.MultipartyChats;
    using Model.MultipartyChatParticipants;
    using Collaboration.Connectors;
    using Contacts;
    using Groups;
    using GroupAlias;
    using GroupParticipants;
    using PrivateChats;
    using Protocol.Responses;
    using UnreadCounts;
    using Users;
    using System.Collections.Generic;

    /// <summary>
    /// An in-memory representation of the user services login session.
    internal interface ISessionModel : IDisposable
    {
        /// <summary>
        /// Occurs when the local device push token changes.
        event EventHandler<DevicePushTokenChangedEventArgs> DevicePushTokenChanged;

        /// <summary>
        /// Gets the session state model.
        ISessionStateModel SessionState { get; }

        /// <summary>
        ///  Gets the session capabilities.
        /// </summary>
        ISessionCapabilities SessionCapabilities { get; }

        /// <summary>
        /// Gets the favorites model.
        IFavoritesModel Favorites { get; }

        /// <summary>
        /// Gets the client preferences.
        IClientPreferencesModel ClientPreferences { get; }

        /// <summary>
        /// Gets the contacts model.
        IContactsModel Contacts { get; }

        /// <summary>
        /// Gets the conversation messages model collection.
        IConversationMessagesModelCollection ConversationMessages { get; }

        /// <summary>
        /// Gets the conversation unread count model collection.
        IConversationUnreadCountModelCollection ConversationUnreadCounts { get; }

        /// <summary>
        /// Gets the desktop contacts model.
        IDesktopContactsModel DesktopContacts { get; }

        /// <summary>
        /// Gets the desktop groups model.
        IDesktopGroupsModel DesktopGroups { get; }

        /// <summary>
        /// Gets the local device identifier.
        IDeviceIdentifier DeviceIdentifier { get; }

        /// <summary>
        /// Gets or sets the local device push token.
        IDevicePushToken DevicePushToken { get; set; }

        /// <summary>
        /// Gets the session id that is currently being used to perform file downloads.
        string FileDownloadSessionId { get; }

        /// <summary>
        /// Gets the filter settings model collection.
        IFilterSettingsModelCollection FilterSettings { get; }

        /// <summary>
        /// Gets the filter messages model collection.
        IModelCollection<IFilterMessagesModel> FilterMessages { get; }

        /// <summary>
        /// Gets the filter unread count model collection.
        IModelCollection<IUnreadCountModel> FilterUnreadCounts { get; }

        /// <summary>
        /// Gets the groups model collection.
        IGroupModelCollection Groups { get; }

        /// <summary>
        /// Gets the group participants model collection.
        IGroupParticipantsModelCollection GroupParticipants { get; }

        /// <summary>
        /// Gets the hashtags model collection.
        IModelCollection<IHashtagModel> Hashtags { get; }

        /// <summary>
        /// Gets the multiparty chats model collection.
        IMultipartyChatModelCollection MultipartyChats { get; }

        /// <summary>
        /// Gets the multiparty chat participants model collection.
        IMultipartyChatParticipantsModelCollection MultipartyChatParticipants { get; }

        /// <summary>
        /// Gets the notification preferences.
        IPreferencesModel NotificationPreferences { get; }

        /// <summary>
        /// Gets the pending responses queue.
        Queue<IPersistentResponse> PendingResponses { get; }

        /// <summary>
        /// Gets the private chat states model collection.
        IPrivateChatStateModelCollection PrivateChatStates { get; }

        /// <summary>
        /// Gets the user services session identifier.
        string SessionId { get; }

        /// <summary>
        /// Gets the date and time when the od was created.
        DateTimeOffset CreatedAt { get; }

        /// <summary>
        /// Gets the platform connector supported modalities.
        SupportedModalities SupportedModalities { get; }

        /// <summary>
        /// Gets the user model collection.
        IUserModelCollection Users { get; }

        /// <summary>
        /// Gets the conversation message summary model collection.
        IConversationMessageSummaryModelCollection ConversationMessageSummaries { get; }

        /// <summary>
        /// Gets the conversation composing state model collection.
        ConversationComposingStateModelCollection ConversationComposingStates { get; }

        /// <summary>
        /// Gets the call model colleciton.
        ICallModelCollection Calls { get; }

        /// <summary>
        /// Gets the session configuration model.
        ISessionConfigurationModel SessionConfigurationModel { get; }

        /// <summary>
        /// Gets the folders model.
        IFoldersModel Folders { get; }

        /// <summary>
        /// Gets the group alias model collection for contributing to the group wall.
        IGroupAliasModelCollection GroupAliases { get; }
    }
}
