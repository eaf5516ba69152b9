/*
 * Declares three ways to build a relaying audio call for a given call ID: from a local endpoint,
 * from an existing wrapped audio call, or from a wrapped conversation.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.ActiveDirectory;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations
{
    internal interface IRelayingAudioCallFactory
    {
        IRelayingAudioCall CreateRelayingAudioCall( string callId, IWrappedLocalEndpoint localEndpoint );
        IRelayingAudioCall CreateRelayingAudioCall( string callId, IWrappedAudioCall wrappedAudioCall );
        IRelayingAudioCall CreateRelayingAudioCall( string callId, IWrappedConversation wrappedConversation );
    }
}
