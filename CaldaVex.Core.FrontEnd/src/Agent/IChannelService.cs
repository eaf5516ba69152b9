/*
 * Contract for classifying channel URIs as user or chat-room channels and checking whether history
 * is enabled for them. It also translates between the API and chat connection forms, using
 * configurable connection prefixes.
 */
using System;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public interface IChannelService
	{
		string InstanceId { get; }

		string ChatConnectionChatRoomPrefix { get; set; }

		string ChatConnectionUserPrefix { get; set; }

		bool ChatRoomHistoryEnabled { get; set; }

		bool UserHistoryEnabled { get; set; }

		
		bool IsChannelUriForChatRoom(Uri channelUri);

		bool IsChannelUriForUser(Uri channelUri);

		bool IsHistoryEnabled(Uri channelUri);

		bool IsValidChannelFormat(string channelUri);

		string TranslateApiChannelUri(Uri apiChannelUri);

		Uri TranslateChatConnectionChannelUri(string chatConnectionChannelUri);
	}
}
