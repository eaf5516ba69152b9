/*
 * Creates resolve operations for a group ID and endpoint collection, giving each operation the
 * same fixed 30-second timeout held in OperationTimeout.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	internal sealed class ResolveGroupPoolAddressAsyncOperationFactory : IResolveGroupPoolAddressAsyncOperationFactory
	{
		private static readonly TimeSpan OperationTimeout = TimeSpan.FromSeconds(30.0);

		public ITimeoutableAsyncOperation<Uri> Create(string groupId, IGroupChatEndpointCollection<IWrappedGroupChatEndpoint> groupChatEndpointCollection)
		{
			return new ResolveGroupPoolAddressAsyncOperation(groupId, groupChatEndpointCollection, OperationTimeout);
		}
	}
}
