/*
 * Sorts channel URIs into user channels and chat-room channels by fixed prefixes. It also
 * translates them between the API form and the chat connection's form, whose prefixes are set
 * through properties. History flags are kept per channel kind and looked up with the same prefix
 * test.
 */
using System;

using CaldaVex.Core.Common.Runtime;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public class ChannelService : IChannelService
	{
		private const string ChatRoomPrefix = "chat-room:";
		private const string UserPrefix = "contact:";


		public ChannelService(string serviceInstanceId)
		{
			AssertionHelper.NotNullOrEmpty(serviceInstanceId, "serviceInstanceId");

			InstanceId = serviceInstanceId;
		}


		public string InstanceId { get; private set; }

		public string ChatConnectionUserPrefix { get; set; }

		public string ChatConnectionChatRoomPrefix { get; set; }

		public bool ChatRoomHistoryEnabled { get; set; }

		public bool UserHistoryEnabled { get; set; }


		public bool IsHistoryEnabled(Uri channelUri)
		{
			// A URI whose text starts with neither prefix yields false even when both history
			// flags are set.
			return (channelUri.AbsoluteUri.StartsWith(UserPrefix, StringComparison.Ordinal) && UserHistoryEnabled) ||
				   (channelUri.AbsoluteUri.StartsWith(ChatRoomPrefix, StringComparison.Ordinal) && ChatRoomHistoryEnabled);
		}

		public bool IsValidChannelFormat(string channelUri)
		{
			 return channelUri.StartsWith(UserPrefix, StringComparison.Ordinal) ||
					channelUri.StartsWith(ChatRoomPrefix, StringComparison.Ordinal);
		}

		public bool IsChannelUriForUser(Uri channelUri)
		{
			return channelUri.AbsoluteUri.StartsWith(UserPrefix, StringComparison.Ordinal);
		}

		public bool IsChannelUriForChatRoom(Uri channelUri)
		{
			return channelUri.AbsoluteUri.StartsWith(ChatRoomPrefix, StringComparison.Ordinal);
		}

		public string TranslateApiChannelUri(Uri apiChannelUri)
		{
			// The test is whether the fixed prefix begins with the URI's scheme, ignoring case,
			// and the user case is tried first. For example, with ChatConnectionUserPrefix set to
			// usr/, contact:alice has scheme contact and path alice, giving usr/alice.
			if (UserPrefix.StartsWith(apiChannelUri.Scheme, StringComparison.OrdinalIgnoreCase))
			{
				return ChatConnectionUserPrefix + apiChannelUri.AbsolutePath;
			}
			if (ChatRoomPrefix.StartsWith(apiChannelUri.Scheme, StringComparison.OrdinalIgnoreCase))
			{
				return ChatConnectionChatRoomPrefix + apiChannelUri.AbsolutePath;
			}

			return apiChannelUri.AbsoluteUri;
		}

		public Uri TranslateChatConnectionChannelUri(string chatConnectionChannelUri)
		{
			// Both connection prefixes must be non-null here, since StartsWith throws on a null
			// argument; a string matching neither prefix returns null instead of a URI.
			if (chatConnectionChannelUri.StartsWith(ChatConnectionUserPrefix, StringComparison.OrdinalIgnoreCase))
			{
				return new Uri(UserPrefix + chatConnectionChannelUri.Substring(ChatConnectionUserPrefix.Length));
			}
			if (chatConnectionChannelUri.StartsWith(ChatConnectionChatRoomPrefix, StringComparison.OrdinalIgnoreCase))
			{
				return new Uri(ChatRoomPrefix + chatConnectionChannelUri.Substring(ChatConnectionChatRoomPrefix.Length));
			}

			return null;
		}
	}
}
