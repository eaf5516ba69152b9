using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Conversations.Multiparty;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using IManagedFileTransferCall = CaldaVex.Core.Ucma.Conversations.Private.IManagedFileTransferCall;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Represents a conversation between two or more parties.
    /// </summary>
    internal interface IConversation
    {
        /// <summary>
        /// Get the UCMA subject of the conversation.
        /// </summary>
        IWrappedConversation WrappedConversation { get; }

        /// <summary>
        /// Get the instant messaging call associated with the conversation.
        /// </summary>
        IWrappedInstantMessagingCall WrappedInstantMessagingCall { get; }

        /// <summary>
        /// Get the file transfer calls associated with the conversation.
        /// </summary>
        IEnumerable<IManagedFileTransferCall> ManagedFileTransferCalls { get; }

        /// <summary>
        /// The count of calls representing the conversation.
        /// </summary>
        int CallCount { get; }

        /// <summary>
        /// Gets a collection containing all calls in the conversation.
        /// </summary>
        IEnumerable<IWrappedCall> AllCalls { get; }

        /// <summary>
        /// Associates a <see cref="IWrappedCall"/> with this conversation instance.
        /// </summary>
        /// <param name="call">The call to associate.</param>
        void AddCall( IWrappedCall call );

        /// <summary>
        /// Removes the association of a <see cref="IWrappedCall"/> with this conversation instance.
        /// </summary>
        /// <param name="call">The call to disassociate.</param>
        /// <returns><see langword="true"/> if the call existed in the conversation, <see langword="false"/> otherwise.</returns>
        /// <remarks>
        /// If after removal there are no calls remaining in this conversation instance, then the conversation is terminated.
        /// </remarks>
        bool TryRemoveCall( Ucma.Wrappers.Collaboration.IWrappedCall call );

        /// <summary>
        /// Redeclared so implementations give a readable description for logs.
        /// </summary>
        string ToString();
    }
}
