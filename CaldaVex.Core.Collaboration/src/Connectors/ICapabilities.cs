using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Denotes the supported features and/or runtime configuration of an underlying <see cref="IConnector"/> instance.
	/// </summary>
	public interface ICapabilities
	{
		/// <summary>
		/// Gets a value indicating whether the connector supports adding self as a contact.
		/// </summary>
		/// <value><c>true</c> if adding self as a contact is supported; otherwise <c>false</c></value>
		bool AddingSelfAsContactSupported { get; }
		/// <summary>
		/// Gets a value indicating whether alert messages are supported.
		/// </summary>
		/// <value><see cref="ChatCapabilitySupport"/></value>
		ChatCapabilitySupport AlertMessagesSupported { get; }
		/// <summary>
		/// Gets a value indicating whether retrieving chat history is supported.
		/// </summary>
		/// <value><see cref="ChatCapabilitySupport"/></value>
		ChatCapabilitySupport ChatHistorySupported { get; }
		/// <summary>
		/// Gets supported filter criteria for combining additional arguments to get chat history and search requests.
		/// </summary>
		/// <value><see cref="SupportedFilterCriteria"/></value>
		SupportedFilterCriteria FilterCriteria { get; }
		/// <summary>
		/// Gets supported argument combinations for searching historic one-to-one messages.
		/// </summary>
		/// <value><see cref="SupportedHistorySearchCriteria"/></value>
		SupportedHistorySearchCriteria HistorySearchCriteria { get; }
		/// <summary>
		/// Gets a value indicating whether invitation messages are supported.
		/// </summary>
		/// <value><c>true</c> if invitation messages are supported; otherwise <c>false</c></value>
		bool InvitationsSupported { get; }
		/// <summary>
		/// Gets the maximum number of messages that could be returned by a search request.
		/// </summary>
		/// <value>the maximum number of messages</value>
		int MaxMessagesFromHistorySearch { get; }
		/// <summary>
		/// Gets a collection of possible presence states.
		/// </summary>
		/// <value>the possible presence states</value>
		IEnumerable<PresenceState> PresenceStates { get; }
		/// <summary>
		/// Gets a read-only mapping of chat types and supported message part types.
		/// </summary>
		/// <value>the message part types that a given chat type supports</value>
		IReadOnlyDictionary<ChatType, IEnumerable<Type>> SupportedMessagePartTypes { get; }
		/// <summary>
		/// Gets a value indicating whether sending multiline messages is supported.
		/// </summary>
		/// <value><see cref="ChatCapabilitySupport"/></value>
		ChatCapabilitySupport SendingMultilineMessagesSupported { get; }
		/// <summary>
		/// Gets a value indicating whether sending messages to offline users is supported.
		/// </summary>
		/// <value><c>true</c> if sending messages to offline users is supported; otherwise <c>false</c></value>
		bool SendingMessagesToOfflineUsersSupported { get; }
		/// <summary>
		/// Gets a value indicating whether sending stories is supported.
		/// </summary>
		/// <value><see cref="ChatCapabilitySupport"/></value>
		ChatCapabilitySupport SendingStoriesSupported { get; }
		/// <summary>
		/// Gets a value indicating whether sending formatted stories is supported.
		/// </summary>
		/// <value><c>true</c> if sending formatted stories is supported; otherwise <c>false</c></value>
		bool SendingFormattedStoriesSupported { get; }
		/// <summary>
		/// Gets a value indicating whether user notes are supported.
		/// </summary>
		/// <value><c>true</c> if user notes are supported; otherwise <c>false</c></value>
		bool UserNotesSupported { get; }
		/// <summary>
		/// Gets the composing state timeout interval.
		/// </summary>
		/// <value>the composing state timeout interval</value>
		TimeSpan ComposingStateTimeoutInterval { get; }
		/// <summary>
		/// Gets the maximum length of aliases supported.
		/// </summary>
		/// <value>the maximum length of aliases</value>
		int AliasMaxLength { get; }
	}
}
