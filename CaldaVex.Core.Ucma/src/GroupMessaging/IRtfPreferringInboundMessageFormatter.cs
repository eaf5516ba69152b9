using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Formats an inbound chat room message, from its RTF content where it has one.
	/// </summary>
	public interface IRtfPreferringInboundMessageFormatter : IMessageFormatter<WrappedChatMessage, MessageData>
	{
	}
}
