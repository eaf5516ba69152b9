/*
 * Resolves the pool address for a group ID, first from a local affinity cache and otherwise by
 * queuing a lookup operation across the group chat endpoints. The cache and the endpoint
 * collection come from resolvers whose promises are awaited on the first call, and the results are
 * kept in fields for later calls. An address found by the lookup is written back to the cache, so
 * later calls for the same ID skip the lookup. After Dispose cancels the buffered operations,
 * further calls throw ObjectDisposedException.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	internal sealed class GroupPoolAffinityAddressResolver : IGroupPoolAffinityAddressResolver, IDisposable
	{
		/// <summary>
		/// Dispose cancels the buffered operations only when TrySet returns true, and
		/// GetPoolAddressAsync checks IsSet to refuse work after disposal.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("GroupPoolAffinityAddressResolver");

		private readonly IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver;

		private readonly IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver;

		private readonly IResolveGroupPoolAddressAsyncOperationFactory resolveGroupPoolAddressAsyncOperationFactory;

		private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

		/// <summary>
		/// Stays null until Initialize assigns it, and GetPoolAddressAsync uses that null as the
		/// signal to wait for initialization.
		/// </summary>
		private IGroupPoolAffinityCache groupPoolAffinityCache;

		private IGroupChatEndpointCollection<IWrappedGroupChatEndpoint> groupChatEndpointCollection;

		public GroupPoolAffinityAddressResolver(IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver, IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver, IResolveGroupPoolAddressAsyncOperationFactory resolveGroupPoolAddressAsyncOperationFactory, ISimpleAsyncOperationBuffer asyncOperationBuffer)
		{
			AssertionHelper.NotNull(groupPoolAffinityCacheResolver, "groupPoolAffinityCacheResolver");
			AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
			AssertionHelper.NotNull(resolveGroupPoolAddressAsyncOperationFactory, "resolveGroupPoolAddressAsyncOperationFactory");
			AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
			this.groupPoolAffinityCacheResolver = groupPoolAffinityCacheResolver;
			this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
			this.resolveGroupPoolAddressAsyncOperationFactory = resolveGroupPoolAddressAsyncOperationFactory;
			this.asyncOperationBuffer = asyncOperationBuffer;
		}

		public void Dispose()
		{
			if (disposalFlag.TrySet())
			{
				asyncOperationBuffer.CancelAll(true);
			}
		}

		public async Task<string> GetPoolAddressAsync(string groupId)
		{
			AssertionHelper.NotNullOrEmpty(groupId, "groupId");
			if (disposalFlag.IsSet)
			{
				throw new ObjectDisposedException("Unable to resolve the group pool address for group with ID '" + groupId + "' as the resolver has been disposed.");
			}
			Logger.Verbose("Getting group pool address for group with ID '{0}'.", new object[1] { groupId });
			// If either dependency is still missing, the call waits on both promises. A faulted
			// promise makes the await throw and leaves the fields unset.
			if (groupChatEndpointCollection == null || groupPoolAffinityCache == null)
			{
				Logger.Verbose("Waiting for group chat endpoint initialization before getting group pool address for group with ID '{0}'.", new object[1] { groupId });
				await Initialize();
			}
			// A null return is treated as a cache miss, which sends the call to the dynamic lookup
			// below.
			string cachedPoolAddress = groupPoolAffinityCache.GetPoolAddress(groupId);
			if (cachedPoolAddress != null)
			{
				Logger.Info("Group pool address for group with ID '{0}' was fetched from the local cache as '{1}'.", new object[2] { groupId, cachedPoolAddress });
				return cachedPoolAddress;
			}
			Logger.Verbose("Queuing operation to dynamically resolve group pool address for group with ID '{0}' as the address was not found in the local cache.", new object[1] { groupId });
			// The operation is given the endpoint collection as it stands at this point and
			// queries that collection.
			ITimeoutableAsyncOperation<Uri> asyncOperation = resolveGroupPoolAddressAsyncOperationFactory.Create(groupId, groupChatEndpointCollection);
			try
			{
				// The buffer yields a Uri, and its ToString form is the value both cached and
				// returned.
				string text = (await asyncOperationBuffer.EnqueueAsync(asyncOperation)).ToString();
				Logger.Info("Group pool address for group with ID '{0}' was resolved dynamically as '{1}'. The mapping will be stored in the local cache.", new object[2] { groupId, text });
				groupPoolAffinityCache.SetPoolAddress(groupId, text);
				return text;
			}
			catch (OperationCanceledException ex)
			{
				throw new InvalidOperationException("Unable to resolve the group pool address for group with ID '" + groupId + "' as the operation has been canceled.", ex);
			}
		}

		/// <summary>
		/// Starts both promises and waits for them together, then reads each Dependency only after
		/// both have completed.
		/// </summary>
		private async Task Initialize()
		{
			Task groupPoolAffinityCachePromise = groupPoolAffinityCacheResolver.Promise;
			Task groupChatEndpointCollectionPromise = groupChatEndpointCollectionResolver.Promise;
			await Task.WhenAll(groupPoolAffinityCachePromise, groupChatEndpointCollectionPromise);
			groupPoolAffinityCache = groupPoolAffinityCacheResolver.Dependency;
			groupChatEndpointCollection = groupChatEndpointCollectionResolver.Dependency;
		}
	}
}
