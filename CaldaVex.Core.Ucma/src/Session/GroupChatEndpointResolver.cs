using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Resolves a group chat endpoint instance.
	/// </summary>
	/// <typeparam name="TGroupChatEndpoint">
	/// The type that represents group chat endpoint instances.
	/// </typeparam>
	/// <remarks>
	/// <para>
	/// Publication of an endpoint to this resolver does not mean that it is established, i.e.
	/// a group chat endpoint instance may be resolved without being ready for use.
	/// </para>
	/// </remarks>
	internal sealed class GroupChatEndpointResolver<TGroupChatEndpoint> : AbstractEndpointResolver<TGroupChatEndpoint>, IGroupChatEndpointPublisher<TGroupChatEndpoint>, IGroupChatEndpointResolver<TGroupChatEndpoint>
		where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
	{
		/// <summary>
		/// Gets the URI of the pool that the established group chat endpoint instance is connected to.
		/// </summary>
		public Uri PoolUri
		{
			get;
			private set;
		}


		/// <summary>
		/// Gets a value indicating whether or not the group chat endpoint instance has been established.
		/// </summary>
		/// <remarks>
		/// Resolution of an established endpoint instance will not complete until the instance has been
		/// successfully established.
		/// </remarks>
		public override bool EndpointIsEstablished
		{
			get
			{
				// Both conditions are needed: the base check alone can be true while the endpoint
				// is still connecting, and the state check reads Dependency, which the base check
				// is expected to have guarded.
				return base.EndpointIsEstablished && base.Dependency.State == WrappedGroupChatEndpointState.Established;
			}
		}


		/// <summary>
		/// Sets the group chat endpoint instance and look up address to resolve with.
		/// </summary>
		/// <param name="endpoint">
		/// The group chat endpoint instance being resolved.
		/// </param>
		/// <param name="poolUri">
		/// The URI of the pool that the group chat endpoint instance is connected to.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="endpoint"/> is <c>null</c>.
		/// --or--
		/// <paramref name="poolUri"/> is <c>null</c>.		
		/// </exception>
		public void SetEndpointAndAddress(TGroupChatEndpoint endpoint, Uri poolUri)
		{
			AssertionHelper.NotNull(endpoint, "endpoint");
			AssertionHelper.NotNull(poolUri, "poolUri");

			// The endpoint is published before the pool URI is set, so a reader may briefly see an
			// available endpoint with a null PoolUri; ToString handles that case.
			Dependency = endpoint;
			PoolUri = poolUri;
		}


		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="GroupChatEndpointResolver{T}"/>.
		/// </summary>
		/// <returns>
		/// <see cref="String"/> that represents the current <see cref="GroupChatEndpointResolver{T}"/>.
		/// </returns>
		public override string ToString()
		{
			return String.Format("[Group Chat Endpoint Resolver: " +
				"Endpoint Available='{0}', Pool URI='{1}', Endpoint Established='{2}', Endpoint Has Been Established='{3}']",
				Promise.Status == System.Threading.Tasks.TaskStatus.RanToCompletion,
				PoolUri != null ? PoolUri.AbsoluteUri : "<none>",
				EndpointIsEstablished,
				EstablishmentPromise.Status == System.Threading.Tasks.TaskStatus.RanToCompletion);
		}
	}
}
