/*
 * Declares a persistent chat endpoint. It is established and terminated, reports state changes and
 * room invitations, and exposes group chat services, a room summary resolver and its lookup server
 * address. It creates room sessions, browses rooms by criteria and fetches file tokens.
 * IWrappedGroupChatProducingLocalEndpoint creates such an endpoint for a lookup server address.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedGroupChatEndpoint : IEventWrapper
    {
        event EventHandler<WrappedGroupChatEndpointStateChangedEventArgs> StateChanged;
        event EventHandler<WrappedChatRoomInvitationEventArgs> ChatRoomInvitationReceived;

        WrappedGroupChatEndpointState State { get; }

        IWrappedGroupChatServices GroupChatServices { get; }
        IWrappedChatRoomSummaryResolver ChatRoomSummaryResolver { get; }
        Uri LookupServerAddress { get; }

        Task EstablishAsync();
        Task TerminateAsync();
        IWrappedChatRoomSession CreateChatRoomSession();

        Task<ReadOnlyCollection<WrappedChatRoomSnapshot>> BrowseChatRoomsByCriteriaAsync(string criteria, bool searchDescription, object state);
        Task<WrappedGetFileTokenReply> GetFileTokenAsync(Uri chatRoomUri, string fileName, WrappedGetFileTokenCommandType type);
    }

    /// <summary>
    /// TGroupChatEndpoint is covariant, so a producer of a derived endpoint type can be used where
    /// a producer of its base type is expected.
    /// </summary>
    public interface IWrappedGroupChatProducingLocalEndpoint<out TGroupChatEndpoint> : IWrappedLocalEndpoint
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        TGroupChatEndpoint CreateGroupChatEndpoint(Uri lookUpServerAddress);
    }

    public enum WrappedGroupChatEndpointState
    {
        Established,
        Establishing,
        Idle,
        Terminated,
        Terminating
    }

    public enum WrappedGetFileTokenCommandType
    {
        Upload,
        Download
    }
}
