using System;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by an object that creates <see cref="ITimeoutableAsyncOperation{TResult}"/>
	/// instances to execute the group pool address resolution request.
	/// </summary>
	internal interface IResolveGroupPoolAddressAsyncOperationFactory
	{
		/// <summary>
		/// Creates the specified group identifier.
		/// </summary>
		/// <param name="groupId">The group.</param>
		/// <param name="groupChatEndpointCollection">
		/// The group chat endpoint collection.
		/// </param>
		ITimeoutableAsyncOperation<Uri> Create(string groupId, IGroupChatEndpointCollection<IWrappedGroupChatEndpoint> groupChatEndpointCollection);
	}
}
