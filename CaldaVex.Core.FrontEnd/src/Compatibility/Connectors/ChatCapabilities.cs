using CaldaVex.Core.FrontEnd.Compatibility.Model;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Defines the constants that represent connection and chat capabilities.
    /// </summary>
    /// <remarks>A connector implementation may have one or more of these capabilities and so functionality can be enabled accordingly.</remarks>
    public static class ChatCapabilities
    {
        /// <summary>
        /// The connector supports registering user controls as chat add-ins in a chat information window.
        /// </summary>
        public const string AddInEnabled = "addin.enabled";
        
        /// <summary>
        /// The maximum length of a user's name, could be subject to authentication session
        /// </summary>
        public const string AliasMaxLength = "alias.maxlength";

        /// <summary>
        /// The connector supports adding the user as one of their own contacts.
        /// </summary>
        public const string ContactAddSelf = "contact.addself";

        /// <summary>
        /// The connector supports creating temporary private chats.
        /// </summary>
        public const string ContactAllowTemporary = "contact.allowtemporary";

        /// <summary>
        /// The connector supports closing chats.
        /// </summary>
        public const string ControlCloseableChats = "control.closeablechats";

        /// <summary>
        /// The connector supports searching for contacts (e.g. a user name directory).
        /// </summary>
        public const string ControlSearchDirectory = "control.searchdirectory";

        /// <summary>
        /// The connector supports setting presence messages for users.
        /// </summary>
        public const string ControlSetPresenceMessages = "control.setpresencemessages";

        /// <summary>
        /// The connector supports setting topics in chats.
        /// </summary>
        public const string ControlSetTopic = "control.settopic";

        /// <summary>
        /// The connector supports personal contact addresses on connections.
        /// </summary>
        public const string ConventionContactIdPrefix = "convention.id.contactprefix";

        /// <summary>
        /// The connector supports personal contact addresses in chat names.
        /// </summary>
        public const string ConventionContactPrefix = "convention.contact.prefix";

        /// <summary>
        /// The connector supports groups with names separate to the group id.
        /// </summary>
        public const string ConventionGroupName = "convention.groupname";

        /// <summary>
        /// The connector supports groups with a hash of their context ID appended.
        /// </summary>
        public const string ConventionGroupsHaveHash = "convention.groupshavehash";

        /// <summary>
        /// The connector supports personal group addresses on connections.
        /// </summary>
        public const string ConventionGroupIdPrefix = "convention.id.groupprefix";

        /// <summary>
        /// The connector supports automatic management of endpoints.
        /// </summary>
        public const string EndpointsAutomaticManagement = "endpoints.automaticmanagement";

        /// <summary>
        /// The connection has specific support only for private chats, not group chats.
        /// </summary>
        public const string False = "false";

        /// <summary>
        /// The connector supports filtering if a chat belongs to any chat (group or private).
        /// </summary>
        public const string FilterChatsAny = "filter.chats.any";

        /// <summary>
        /// The connector supports filtering if a chat belongs to any group chat.
        /// </summary>
        public const string FilterChatsGroup = "filter.chats.group";

        /// <summary>
        /// The connector supports filtering if a chat belongs to any private chat.
        /// </summary>
        public const string FilterChatsPrivate = "filter.chats.private";

        /// <summary>
        /// The connector supports filtering if a chat belongs to the specified chat. Typically used in filter configurations that must be automatically handled by a connector.
        /// </summary>
        public const string FilterChatsSpecific = "filter.chats.specific";

        /// <summary>
        /// The connector supports message filtering.
        /// </summary>
        public const string FilterEnabled = "filter.enabled";

        /// <summary>
        /// The connector supports expert filtering (i.e. custom token strings).
        /// </summary>
        public const string FilterExpert = "filter.expert";

        /// <summary>
        /// The connector supports filters that automatically mark a message as read by default if it is matched by a filter.
        /// </summary>
        public const string FilterMarkAsRead = "filter.markasread";

        /// <summary>
        /// The connector supports filtering if a message was received from any sender.
        /// </summary>
        public const string FilterSendersAny = "filter.senders.any";

        /// <summary>
        /// The connector supports filtering for 'me'.
        /// </summary>
        public const string FilterSendersMe = "filter.senders.me";

        /// <summary>
        /// The filter supports excluding from 'me'.
        /// </summary>
        public const string FilterSendersNotMe = "filter.senders.notme";

        /// <summary>
        /// The connector supports filtering for other senders.
        /// </summary>
        public const string FilterSendersNotSpecific = "filter.senders.notspecific";

        /// <summary>
        /// The connector supports filtering for a specified sender.
        /// </summary>
        public const string FilterSendersSpecific = "filter.senders.specific";

        /// <summary>
        /// Specific Messages supported by Filters Senders Specific Capability
        /// </summary>
        public const string FilterSendersSpecificMatchesWhole = "filters.senders.specificmatcheswhole";

        /// <summary>
        /// Either Regex or Mnemonic are supported to match all content
        /// </summary>
        public const string FilterTextAll = "filter.text.all";

        /// <summary>
        /// Match content by case to the supplied content of the Filter.
        /// </summary>
        public const string FilterTextCase = "filter.text.case";

        /// <summary>
        /// Regular Expressions are supported to conditionally fine-tune Filter behaviour.
        /// </summary>
        public const string FilterTextRegex = "filter.text.regex";

        /// <summary>
        /// Match the whole content supplied by a Filter.
        /// </summary>
        public const string FilterTextWhole = "filter.text.whole";

        /// <summary>
        /// Check whether Filter text support is optional
        /// </summary>
        public const string FilterTextOptional = "filter.text.optional";

        /// <summary>
        /// The connection's IFrame chat mode is group.
        /// </summary>
        public const string Group = "group";

        /// <summary>
        /// The connector supports a history of messages in chats.
        /// </summary>
        public const string HistoryEnabled = "history.enabled";

        /// <summary>
        /// The server supports querying for a given number of messages from chat histories.
        /// </summary>
        public const string HistoryMaxMessages = "history.maxmessages";

        /// <summary>
        /// The connection's IFrame chat mode is private.
        /// </summary>
        public const string IFrame = "iframe";

        /// <summary>
        /// The connector supports receiving group chat invitations.
        /// </summary>
        public const string InvitationsEnabled = "invitations.enabled";

        /// <summary>
        /// The connector supports ignoring invitations if the user is already a participant.
        /// </summary>
        public const string InvitationsIgnoreDuplicates = "invitations.ignoreduplicates";

        /// <summary>
        /// The connector supports alerts for events such as alering on my name being mentioned in a chat text, see <see cref="IConnector.AlertOccurred" />.
        /// </summary>
        public const string MessageAlert = "message.alert";

        /// <summary>
        /// The connector supports stories that the user has composed automatically, see <see cref="IConnector.SetStoryAuto" />.
        /// </summary>
        public const string MessageAutoStory = "message.autostory";

        /// <summary>
        /// The connector supports sending, and receiving, composing state events, see <see cref="IConnector.ComposingStateChanged" /> and see <see cref="IConnector.SetComposingState" />.
        /// </summary>
        public const string MessageComposingState = "message.composingstate";
        
        /// <summary>
        /// The connector supports getting the message id.
        /// </summary>
        public const string MessageReceiveId = "message.receiveid";

        /// <summary>
        /// Messaging has been completely disabled by the connection.
        /// </summary>
        public const string MessageImDisabled = "message.imdisabled";

        /// <summary>
        /// Messages will be sent elsewhere, after raising a <see cref="IConnector.DisabledImHandler" /> event that has not been handled.
        /// </summary>
        public const string MessageDisabledImHandler = "message.disabledimhandler";

        /// <summary>
        /// The connector supports posting files to a specified chat in one operation.
        /// </summary>
        public const string MessageFilePost = "message.filepost";

        /// <summary>
        /// The connector supports hyperlinks in message texts with specified contexts.
        /// </summary>
        public const string MessageFormattedLinks = "message.formattedlinks";

        /// <summary>
        /// The connector supports hyperlinks to group chats in message texts.
        /// </summary>
        public const string MessageGroupLinks = "message.grouplinks";

        /// <summary>
        /// The connector has messaging enabled and supports the specified maximum length of messages.
        /// </summary>
        public const string MessageMaxLength = "message.maxlength";

        /// <summary>
        /// The connector supports multiline message texts.
        /// </summary>
        public const string MessageMultiline = "message.multiline";

        /// <summary>
        /// The connector supports queueing messages that can't be sent until the connection is restored.
        /// </summary>
        public const string MessageSendOffline = "message.sendoffline";

        /// <summary>
        /// The connector supports stories in chats.
        /// </summary>
        /// <remarks>The story capability is supported from JPC v10 onwards.</remarks>
        public const string MessageStory = "message.story";

        /// <summary>
        /// The connector supports story with attribute.
        /// </summary>
        /// <remarks>The story capability content is supported from JPC v12 onwards.</remarks>
        public const string MessageStoryMaxLength = "message.story.maxlength";

        /// <summary>
        /// The connector supports story with subject length.
        /// </summary>
        /// <remarks>The story capability subject is supported from JPC v12 onwards.</remarks>
        public const string MessageStorySubjectMaxLength = "message.story.subject.maxlength";

        /// <summary>
        /// The connector supports rich text.
        /// </summary>
        public const string MessageStoryRich = "message.story.rich";

        /// <summary>
        /// The connector supports hyperlinks to user chats in message texts.
        /// </summary>
        public const string MessageUserLinks = "message.userlinks";

        /// <summary>
        /// The connector supports private and group chat notes.
        /// </summary>
        public const string NotesEnabled = "notes.enabled";

        /// <summary>
        /// The connector supports presence show states (e.g. available, busy and invisible).
        /// </summary>
        public const string PresenceBusyIdle = "presence.busyidle";

        /// <summary>
        /// The connector supports relaying the user as not being present (i.e. idle) or connecting automatically via IdleService events.
        /// </summary>
        public const string PresenceIdle = "presence.idle";

        /// <summary>
        /// The connector supports relaying the user's physical location in presence events, see <see cref="IConnector.SetLocation" />.
        /// </summary>
        public const string PresenceLocation = "presence.location";

        /// <summary>
        /// The connector has private chat support.
        /// </summary>
        public const string Private = "private";

        /// <summary>
        /// The connector supports searching chat histories.
        /// </summary>
        public const string SearchChatHistory = "search.chathistory";

        /// <summary>
        /// The connector supports computing results containing any or all message contexts, see <see cref="IConnector.SearchHistory"/>.
        /// </summary>
        public const string SearchChatHistoryAnyAll = "search.chathistory.anyall";

        /// <summary>
        /// The connector supports computing results that are case or insensitive, see <see cref="IConnector.SearchHistory"/>.
        /// </summary>
        public const string SearchChatHistoryCase = "search.chathistory.case";

        /// <summary>
        /// The connector supports computing exact results that match entire message contexts, see <see cref="IConnector.SearchHistory"/>.
        /// </summary>
        public const string SearchChatHistoryExact = "search.chathistory.exact";

        /// <summary>
        /// The connector supports defining a maximum number of results to return, see <see cref="IConnector.SearchHistory"/>.
        /// </summary>
        public const string SearchChatHistoryMaxMessages = "search.chathistory.maxmessages";

        /// <summary>
        /// The connector supports user search members within a specific company.
        /// </summary>
        public const string SearchUsersParamsCompany = "search.users.params.company";

        /// <summary>
        /// The connector supports users search results with a company.
        /// </summary>
        public const string SearchUsersResultsCompany = "search.users.results.company";

        /// <summary>
        /// The connector supports users search results with a display name.
        /// </summary>
        public const string SearchUsersResultsDisplay = "search.users.results.display";

        /// <summary>
        /// The connector supports users search results with an email.
        /// </summary>
        public const string SearchUsersResultsEmail = "search.users.results.email";

        /// <summary>
        /// The connector supports users search results with a first and last name.
        /// </summary>
        public const string SearchUsersResultsFirstLast = "search.users.results.firstlast";

        /// <summary>
        /// The connector supports filter with regex threading.
        /// </summary>
        public const string ThreadingRegex = "threading.regex";

        /// <summary>
        /// The connector supports topics with descriptions.
        /// </summary>
        public const string TopicDescription = "topic.description";

        /// <summary>
        /// The connector supports topics with subjects.
        /// </summary>
        public const string TopicSubject = "topic.subject";

        /// <summary>
        /// The capability key for the composing state time out interval.
        /// </summary>
        public const string ComposingStateTimeOutInterval = "composing.state.timeout";

        /// <summary>
        /// The connector supports the capability.
        /// </summary>
        public const string True = "true";

        /// <summary>
        /// The maximum length of the value is zero.
        /// </summary>
        public const string Zero = "0";

        /// <summary>
        /// Yields the capability token for a given boolean.
        /// </summary>
        /// <param name="value">Boolean to parse. Ensure that the chat capability is the correct meaning for <see langword="false"/> as described in the remarks of each capability.</param>
        /// <returns>Chat capability token.</returns>
        public static string FromBoolean(bool value)
        {
            // Returns one of the two shared tokens, "true" or "false", and never any other string.
            // Capability values are plain strings, so callers that compare against these constants
            // must see exactly the same token text. The meaning of False is not uniform across
            // capabilities. For the chat-mode keys it stands for "private chats only" rather than
            // "unsupported", so check the capability's remarks before passing false.
            return value ? True : False;
        }
    }
}
