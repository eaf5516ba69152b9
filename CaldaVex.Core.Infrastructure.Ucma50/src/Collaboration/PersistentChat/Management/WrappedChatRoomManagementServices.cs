/*
 * Exposes chat room lookup from the UCMA room management services as a task that returns a wrapped
 * room. GetChatRoomAsync adapts the Begin/End pair to a task, lets ExceptionWrappingHelper
 * translate failures, and converts the raw room with ToWrapped.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.Management
{
    using System;
    using System.Threading.Tasks;
    using Common.Runtime;
    using Microsoft.Rtc.Collaboration.PersistentChat;
    using Microsoft.Rtc.Collaboration.PersistentChat.Management;
    using Ucma.Wrappers.Collaboration.PersistentChat;
    using Ucma.Wrappers.Collaboration.PersistentChat.Management;
    using Utilities;

    internal sealed class WrappedChatRoomManagementServices : IWrappedChatRoomManagementServices
    {
        private readonly ChatRoomManagementServices chatRoomManagementServices;

        public WrappedChatRoomManagementServices(ChatRoomManagementServices chatRoomManagementServices)
        {
            AssertionHelper.NotNull(chatRoomManagementServices, "chatRoomManagementServices");

            this.chatRoomManagementServices = chatRoomManagementServices;
        }

        public async Task<WrappedChatRoom> GetChatRoomAsync(Uri chatRoomUri)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");

            // The Begin call starts inside the lambda, so both a failure to start and a failed
            // completion pass through the exception wrapper. The rooms URI is the only state
            // handed to the Begin call.
            var rawChatRoom =
                await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                    () => Task<ChatRoom>.Factory.FromAsync(
                            this.chatRoomManagementServices.BeginGetChatRoom, this.chatRoomManagementServices.EndGetChatRoom, chatRoomUri, null));

            // This line is reached only after the lookup succeeds; a failure has already
            // propagated from the await above.
            return rawChatRoom.ToWrapped();
        }
    }
}
