/*
 * Declares group chat services. They expose the server configuration with message and story size
 * limits, the domain name, server time, and user and room management services. They browse rooms
 * by criteria or by invitation, query chat history across several rooms, and read and write
 * labelled preference bundles.
 */
using System;

using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.Management;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedGroupChatServices
    {
        IWrappedGroupChatServerConfiguration ServerConfiguration { get; }

        string DomainName { get; }
        DateTime ServerTimeUtc { get; }

        IWrappedUserServices UserServices { get; }
        IWrappedChatRoomManagementServices ChatRoomManagementServices { get; }

        Task<ReadOnlyCollection<WrappedChatRoomSnapshot>> BrowseChatRoomsByCriteriaAsync(string criteria);
        Task<WrappedBrowseChatRoomByInvitationResult> BrowseChatRoomByInvitationsAsync(int lastInviteId);
        Task<ReadOnlyCollection<WrappedChatHistoryResult>> QueryChatHistoryAsync(ICollection<Uri> chatRooms, WrappedChatHistoryQueryOptions query);

        Task<IWrappedChatPreferenceBundle> GetChatPreferenceBundleAsync(string label);
        /// <summary>
        /// Takes a sequenceId and returns an int, the same pairing as
        /// IWrappedChatPreferenceBundle.SequenceId.
        /// </summary>
        Task<int> SetChatPreferenceBundleAsync(string label, int sequenceId, string data);
    }

    public interface IWrappedGroupChatServerConfiguration
    {
        int MessageSizeLimit { get; }
        int StorySizeLimit { get; }
        string DisplayName { get; }
    }
}
