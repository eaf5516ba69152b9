/*
 * Exposes a settable task that completes with the result of joining an inbound conference session.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using System.Threading.Tasks;

    internal interface IMultipartyConversationStateProvider
    {
        Task<InboundConferenceSessionJoinResult> InboundConferenceSessionJoinTask { get; set; }
    }
}
