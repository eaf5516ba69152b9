/*
 * Holds, in one settable property, the task that yields the result of an inbound conference
 * session join. The task is null until it is assigned.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
	internal sealed class MultipartyConversationStateProvider : IMultipartyConversationStateProvider
	{
		public MultipartyConversationStateProvider()
		{
		}

		public Task<InboundConferenceSessionJoinResult> InboundConferenceSessionJoinTask { get; set; }
	}
}
