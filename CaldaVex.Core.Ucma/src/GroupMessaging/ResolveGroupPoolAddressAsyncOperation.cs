/*
 * Finds which group chat endpoint hosts a group by asking every endpoint for the group's chat room
 * at the same time, within a timeout passed to the base class. An endpoint that returns the room
 * completes the operation with its lookup server address. A NoSuchNode failure is ignored so that
 * other endpoints can still answer, and any other failure completes the operation with an
 * exception. When every query has finished and nothing has completed the promise, the operation
 * fails with PoolNotFound.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	internal sealed class ResolveGroupPoolAddressAsyncOperation : AbstractTimeoutableAsyncOperation<Uri>
	{
		private readonly string groupId;

		private readonly IGroupChatEndpointCollection<IWrappedGroupChatEndpoint> groupChatEndpointCollection;

		public ResolveGroupPoolAddressAsyncOperation(string groupId, IGroupChatEndpointCollection<IWrappedGroupChatEndpoint> groupChatEndpointCollection, TimeSpan processTimeout)
			: base(processTimeout)
		{
			AssertionHelper.NotNullOrEmpty(groupId, "groupId");
			AssertionHelper.NotNull(groupChatEndpointCollection, "groupChatEndpointCollection");
			this.groupId = groupId;
			this.groupChatEndpointCollection = groupChatEndpointCollection;
		}

		protected override async void DoProcess()
		{
			// Each query catches its own exceptions, so this waits for all endpoints rather than
			// stopping at the first failure.
			await Task.WhenAll(groupChatEndpointCollection.GetEndpoints().Select(QueryGroupChatEndpointAsync));
			// Reached when no query set a result or an exception. For example, an empty endpoint
			// collection gives an already finished WhenAll, so the result is PoolNotFound.
			if (!base.Promise.IsCompleted)
			{
				CompleteWithException(new ResolveGroupPoolAddressException("Failed to resolve group pool address as the pool was not found.", ResolveGroupPoolAddressFailureReason.PoolNotFound));
			}
		}

		private async Task QueryGroupChatEndpointAsync(IWrappedGroupChatEndpoint groupChatEndpoint)
		{
			try
			{
				// The URI is built inside the try, so an ArgumentException from it or from the
				// query is reported as an invalid group URI.
				Uri chatRoom = ChatIdHelper.CreateNormalizedUri(groupId, Collaboration.Model.ChatType.Group);
				Logger.Verbose("Querying the group chat endpoint to get the group address with ID '{0}'.", new object[1] { groupId });
				// The returned room itself is not used. Reaching the next line means this endpoint
				// knows the room.
				await groupChatEndpoint.GroupChatServices.ChatRoomManagementServices.GetChatRoomAsync(chatRoom);
				Logger.Info("Group pool address for group with ID '{0}' was resolved successfully as '{1}'.", new object[2] { groupId, groupChatEndpoint.LookupServerAddress });
				CompleteWithResult(groupChatEndpoint.LookupServerAddress);
			}
			catch (ArgumentException inner)
			{
				CompleteWithException(new ArgumentException("Failed to resolve group pool address as the group URI was invalid. See the inner exception for details.", inner));
			}
			catch (WrappedCommandFailedException ex)
			{
				// NoSuchNode means this endpoint's pool lacks the room. Returning without
				// completing leaves the outcome to the other endpoints and to the check in
				// DoProcess.
				if (ex.ErrorCode == WrappedGroupChatErrorCode.NoSuchNode)
				{
					return;
				}
				CompleteWithException(new ResolveGroupPoolAddressException("Failed to resolve group pool address due to an unexpected wrapped command failure. See the inner exception for details.", ex, ResolveGroupPoolAddressFailureReason.Unknown));
			}
			catch (Exception inner)
			{
				CompleteWithException(new ResolveGroupPoolAddressException("Failed to resolve group pool address due to an unknown exception. See the inner exception for details.", inner, ResolveGroupPoolAddressFailureReason.Unknown));
			}
		}
	}
}
