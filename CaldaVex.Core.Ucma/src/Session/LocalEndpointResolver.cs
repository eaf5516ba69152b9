using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Resolves a local endpoint instance.
	/// </summary>
	/// <typeparam name="TLocalEndpoint">
	/// The wrapped type that represents this local endpoint instance.
	/// </typeparam>
	/// <remarks>
	/// <para>
	/// Publication of an endpoint to this resolver does not mean that it is established, i.e.
	/// a local endpoint instance may be resolved without being ready for use.
	/// </para>
	/// </remarks>
	internal sealed class LocalEndpointResolver<TLocalEndpoint> : AbstractEndpointResolver<TLocalEndpoint>, ILocalEndpointPublisher<TLocalEndpoint>
		where TLocalEndpoint : class, IWrappedLocalEndpoint
	{
		/// <summary>
		/// Sets the endpoint instance to resolve with.
		/// </summary>
		/// <value>
		/// The endpoint instance being resolved.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// value is <c>null</c>.
		/// </exception>
		public TLocalEndpoint Endpoint
		{
			set
			{
				// The property can only be set, so an endpoint is published but never read back
				// through it.
				Dependency = value;
			}
		}
		
		
		/// <summary>
		/// Gets a value indicating whether or not the endpoint instance has been established.
		/// </summary>
		/// <remarks>
		/// Resolution of an established endpoint instance will not complete until the instance has been
		/// successfully established.
		/// </remarks>
		public override bool EndpointIsEstablished
		{
			get
			{
				// Both must hold; a published endpoint may still be connecting, and the base check
				// guards the read of Dependency.
				return base.EndpointIsEstablished && Dependency.State == WrappedLocalEndpointState.Established;
			}
		}
		
		
		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="LocalEndpointResolver{T}"/>.
		/// </summary>
		/// <returns>
		/// <see cref="String"/> that represents the current <see cref="LocalEndpointResolver{T}"/>.
		/// </returns>
		public override string ToString()
		{
			return String.Format("[Local Endpoint Resolver: Endpoint Available='{0}', Endpoint Established='{1}', Endpoint Has Been Established='{2}']",
				Promise.Status == System.Threading.Tasks.TaskStatus.RanToCompletion,
				EndpointIsEstablished,
				EstablishmentPromise.Status == System.Threading.Tasks.TaskStatus.RanToCompletion);
		}
	}
}
