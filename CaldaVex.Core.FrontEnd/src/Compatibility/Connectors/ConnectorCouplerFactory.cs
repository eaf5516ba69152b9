/*
 * Declares the legacy connector surface for the compatibility layer and the factory that creates
 * it. ILegacyConnectorFactory builds either a legacy IConnector alone or a CoupledConnector that
 * pairs it with an IShimmableConnector. The caller supplies a callback that transforms the
 * shimmable connector and carries its own data out in the creation result. IConnector is the
 * legacy command surface, made mostly of void calls keyed by chat, group, user or request ids.
 * IChatEventRouter exposes one typed event per kind of chat event. ISsoCredentialsAdapter produces
 * the ClaimsIdentity that IConnector.LogOn takes.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.Collaboration.Model.Messages;
using UserField = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Entry point for creating legacy connectors. The two create methods take identical arguments
    /// and differ only in whether the result holds the legacy connector alone or coupled with the
    /// new-style one. Both are generic over TTransformationData, which the compiler infers from the
    /// transformation callback's return type.
    /// </summary>
    public interface ILegacyConnectorFactory
    {
        ICapabilities Capabilities { get; }

        LegacyStaticConnectorCapabilities LegacyStaticConnectorCapabilities { get; }

        /// <summary>
        /// The callback receives an IShimmableConnector and returns a ConnectorCreationResult over
        /// that same connector type, together with data of a type the caller chooses. That type
        /// becomes the data type of the returned result. The coupled result exposes its new-style
        /// half typed as IShimmableConnector.
        /// </summary>
        ConnectorCreationResult<
            CoupledConnector<IConnector, IShimmableConnector>,
            TTransformationData>
        CreateCoupledConnector<TTransformationData>(
            ApplicationType applicationType,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ClientDeviceType clientDeviceType,
            string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc,
            IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy);

        /// <summary>
        /// Same inputs as CreateCoupledConnector. Here the result's connector is typed only as the
        /// legacy IConnector, while the callback's TTransformationData still comes back in the
        /// result.
        /// </summary>
        ConnectorCreationResult<IConnector, TTransformationData> CreateLegacyConnector<TTransformationData>(
            ApplicationType applicationType,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ClientDeviceType clientDeviceType,
            string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc,
            IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy);
    }

    /// <summary>
    /// Pairs a legacy connector with a new-style one. Both type parameters are covariant (out), so
    /// an instance whose legacy side is typed as IThrottlingConnector can be used where
    /// ICoupledConnector&lt;IConnector, ...&gt; is expected. The unqualified IConnector constraint
    /// binds to the legacy interface declared in this namespace. The new-style constraint must
    /// therefore spell out CaldaVex.Core.Collaboration.Connectors.IConnector.
    /// </summary>
    public interface ICoupledConnector<out TLegacyConnector, out TNewConnector>
        where TLegacyConnector : IConnector
        where TNewConnector : class, CaldaVex.Core.Collaboration.Connectors.IConnector
    {
        TLegacyConnector LegacyConnector { get; }

        TNewConnector Connector { get; }
    }

    /// <summary>
    /// Turns a logon name, a password and the HTTP request cookie header value into the
    /// ClaimsIdentity that IConnector.LogOn accepts.
    /// </summary>
    public interface ISsoCredentialsAdapter
    {
        ClaimsIdentity GetCredentials(string logOnName, string password, string httpRequestHeaderCookie);
    }

    /// <summary>
    /// Exposes one event per chat event type, each carrying ChatEventEventArgs typed to that event,
    /// so subscribers get the specific event without casting.
    /// </summary>
    public interface IChatEventRouter : IDisposable
    {
        event EventHandler<ChatEventEventArgs<ActiveEndpointChangedEvent>> ActiveEndpointChangedEventReceived;

        event EventHandler<ChatEventEventArgs<AddInChangeEvent>> AddInChangedEventReceived;

        event EventHandler<ChatEventEventArgs<ChatHistoryEvent>> ChatHistoryEventReceived;

        event EventHandler<ChatEventEventArgs<ChatIdRetrievedEvent>> ChatIdRetrievedEventReceived;

        event EventHandler<ChatEventEventArgs<ChatRequestAutoAcceptedEvent>> ChatRequestAutoAcceptedEventReceived;

        event EventHandler<ChatEventEventArgs<ChatRequestCanceledEvent>> ChatRequestCanceledEventReceived;

        event EventHandler<ChatEventEventArgs<ChatRequestReceivedEvent>> ChatRequestReceivedEventReceived;

        event EventHandler<ChatEventEventArgs<ComposingStateChangedEvent>> ComposingStateChangedEventReceived;

        event EventHandler<ChatEventEventArgs<ContactAddedEvent>> ContactAddedEventReceived;

        event EventHandler<ChatEventEventArgs<ContactRemovedEvent>> ContactRemovedEventReceived;

        event EventHandler<ChatEventEventArgs<FilterAddedEvent>> FilterAddedEventReceived;

        event EventHandler<ChatEventEventArgs<FilterUpdatedEvent>> FilterUpdatedEventReceived;

        event EventHandler<ChatEventEventArgs<FilterRemovedEvent>> FilterRemovedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupAddedEvent>> GroupAddedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupRemovedEvent>> GroupRemovedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupMarkedAsReadEvent>> GroupMarkedAsReadEventReceived;

        event EventHandler<ChatEventEventArgs<ErrorEvent>> ErrorEventReceived;

        /// <summary>
        /// Unlike the other events, this one is typed to the ChatEvent base class rather than a
        /// specific subtype. This matches IConnector.ChatEventAdded and IShimHelper.ChatEventAdded.
        /// </summary>
        event EventHandler<ChatEventEventArgs<ChatEvent>> EventReceived;

        event EventHandler<ChatEventEventArgs<FileBatchUploadedEvent>> FileBatchUploadedEventReceived;

        event EventHandler<ChatEventEventArgs<FileUploadedEvent>> FileUploadedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupDirectoryListEvent>> GroupDirectoryListEventReceived;

        event EventHandler<ChatEventEventArgs<GroupInfoEvent>> GroupInfoEventReceived;

        event EventHandler<ChatEventEventArgs<GroupJoinedEvent>> GroupJoinedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupMemberListEvent>> GroupMemberListEventReceived;

        event EventHandler<ChatEventEventArgs<GroupMemberModeEvent>> GroupMemberModeEventReceived;

        event EventHandler<ChatEventEventArgs<GroupModeEvent>> GroupModeEventReceived;

        event EventHandler<ChatEventEventArgs<GroupNameChangedEvent>> GroupNameChangedEventReceived;

        event EventHandler<ChatEventEventArgs<GroupLeaveEvent>> GroupLeaveEventReceived;

        event EventHandler<ChatEventEventArgs<HistorySearchEvent>> HistorySearchEventReceived;

        event EventHandler<ChatEventEventArgs<InviteEvent>> InviteEventReceived;

        event EventHandler<ChatEventEventArgs<LogOnSuccessEvent>> LogOnSuccessEventReceived;

        event EventHandler<ChatEventEventArgs<MessageReceivedEvent>> MessageReceivedEventReceived;

        event EventHandler<ChatEventEventArgs<MessageSentEvent>> MessageSentEventReceived;

        event EventHandler<ChatEventEventArgs<PreferencesEvent>> PreferencesEventReceived;

        event EventHandler<ChatEventEventArgs<PreferencesSavedEvent>> PreferencesSavedEventReceived;

        event EventHandler<ChatEventEventArgs<PresenceMessageChangeEvent>> PresenceMessageChangeEventReceived;

        event EventHandler<ChatEventEventArgs<PresenceMessageEvent>> PresenceMessageEventReceived;

        event EventHandler<ChatEventEventArgs<QuitEvent>> QuitEventReceived;

        event EventHandler<ChatEventEventArgs<ServerTimeEvent>> ServerTimeEventReceived;

        event EventHandler<ChatEventEventArgs<StoryReceivedEvent>> StoryReceivedEventReceived;

        event EventHandler<ChatEventEventArgs<StorySentEvent>> StorySentEventReceived;

        event EventHandler<ChatEventEventArgs<SubscriberAddedEvent>> SubscriberAddedEventReceived;

        event EventHandler<ChatEventEventArgs<TopicChangedEvent>> TopicChangedEventReceived;

        event EventHandler<ChatEventEventArgs<UserDirectoryListEvent>> UserDirectoryListEventReceived;

        event EventHandler<ChatEventEventArgs<UserInfoEvent>> UserInfoEventReceived;

        event EventHandler<ChatEventEventArgs<UserDisabledEvent>> UserDisabledEventReceived;

        event EventHandler<ChatEventEventArgs<UserNameChangeEvent>> UserNameChangeEventReceived;
    }

    /// <summary>
    /// Legacy command surface. Most operations return void, so those calls hand nothing back to the
    /// caller directly; many take caller-chosen ids such as requestId or searchId. Only
    /// DownloadFileAsync, UploadFilesAsync, GetUserIdentity, CreateFilterId and the two max-length
    /// getters return values.
    /// </summary>
    public interface IConnector : IDisposable
    {
        event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

        ClientDeviceType ClientDeviceType { get; set; }

        string ClientState { get; set; }

        bool IsExternal { get; }

        void AcceptChatRequest(string requestId);

        void AddContact(string contactId);

        void AddEvent(ChatEvent chatEvent);

        void ChangeComposingState(string chatId, ComposingState composingState);

        void CloseChat(string chatId);

        void DeclineChatRequest(string requestId);

        System.Threading.Tasks.Task<FileDownloadResponse> DownloadFileAsync(string chatId, string fileId);

        string GetUserIdentity();

        void GetChatId(string chatName, ChatType chatType);

        string CreateFilterId();

        void JoinGroup(string groupId);

        void LeaveGroup(string groupId);

        void LoadPreferences(PreferencesLoadOptions loadOptions);

        /// <summary>
        /// Takes the ClaimsIdentity that ISsoCredentialsAdapter.GetCredentials produces, along with
        /// the initial presence and preference-loading options in the same call.
        /// </summary>
        void LogOn(ClaimsIdentity claimsIdentity, PresenceState presenceState, bool joinGroupsAndSubscribeUsers, PreferencesLoadOptions preferencesLoadOptions);

        void LogOff(string quitMessage);

        /// <summary>
        /// Besides the quit message, this overload carries the dock, invitations and custom
        /// preferences, the same three arguments SavePreferences takes.
        /// </summary>
        void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage);

        /// <summary>
        /// Marked Obsolete without the error flag, so callers still compile but get a warning. It
        /// is the only IConnector member that takes a completion callback.
        /// </summary>
        [Obsolete("This method override is temporary until the IConnector interface is cleaned up and a LoggedOut event is added.")]
        void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage, Action logOffCompletedCallback);

        void RemoveContact(string contactId);

        void RequestChatHistory(string chatId, int lines, string requestId);

        void RequestGroupList(string criteria);

        void RequestGroupInfo(string[] groupIds);

        void RequestUserInfo(IEnumerable<string> userIds);

        /// <summary>
        /// UserField resolves through the file's alias to Model.Search.UserField. The start and
        /// count arguments select a window of results, and sort with dir orders them.
        /// </summary>
        void RequestUserList(Dictionary<UserField, string> searchFilter, int start, int count, UserField sort, SortDirection dir);

        void ResetPresence();

        void SavePreferences(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences);

        void SearchHistory(HistorySearchOptions options, string searchId);

        void SendMessage(string chatId, string message, MessageType messageType, string requestId);

        void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId);

        void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId);

        void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, string subject, MessageType messageType, string requestId);

        void SetActive(bool isMachineActive);

        void SetPresence(PresenceStateDescriptionPair presence);

        void SetPresenceMessage(PresenceStateDescriptionPair presence);

        void SetPresenceNote(string presenceNote);

        void SubscribeUser(IEnumerable<string> userIds);

        System.Threading.Tasks.Task UploadFilesAsync(IBatchFileUploadRequest batchRequest);

        int GetStoryMaxLength();

        int GetMessageMaxLength();
    }
}
