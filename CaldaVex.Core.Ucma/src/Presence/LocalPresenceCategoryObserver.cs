using System;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default implementation of <see cref="ILocalPresenceCategoryObserver"/>.
	/// </summary>
	internal sealed class LocalPresenceCategoryObserver : ILocalPresenceCategoryObserver
	{
		private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalPresenceCategoryObserver" /> class.
		/// </summary>
		/// <param name="localEndpointResolver">The local endpoint resolver.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="localEndpointResolver" /> is <see langword="null" />.
		/// </exception>
		public LocalPresenceCategoryObserver(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver)
		{
			AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));

			this.localEndpointResolver = localEndpointResolver;

			// Presence notifications are only observed once the dependency becomes available.
			this.localEndpointResolver.DependencyAvailable += OnDependencyAvailable;
		}

		/// <inheritdoc/>
		public event EventHandler<PresenceCategoriesReceivedEventArgs> LocalPresenceCategoriesReceived;

		/// <inheritdoc/>
		public void Dispose()
		{
			localEndpointResolver.DependencyAvailable -= OnDependencyAvailable;

			// Null-conditional access covers disposal before any endpoint was supplied.
			if (localEndpointResolver.Dependency?.LocalOwnerPresence != null)
			{
				localEndpointResolver.Dependency.LocalOwnerPresence.PresenceNotificationReceived
					-= OnPresenceNotificationReceived;
			}
		}

		/// <summary>
		/// Called when the endpoint has been supplied.
		/// </summary>
		private void OnDependencyAvailable(object sender, EventArgs eventArgs)
		{
			Logger.Verbose("Handling availability of local endpoint by initializing local presence category observer.");

			localEndpointResolver.Dependency.LocalOwnerPresence.PresenceNotificationReceived += OnPresenceNotificationReceived;
		}

		/// <summary>
		/// Handles the receipt of presence notifications.
		/// </summary>
		private void OnPresenceNotificationReceived(
			object sender, WrappedLocalPresentityNotificationEventArgs localPresentityNotificationEventArgs)
		{
			// The categories are read once and captured, so the lazy event-args factory uses the
			// same set that was counted.
			var allCategories = localPresentityNotificationEventArgs.AllCategories;

			Logger.Verbose("Handling receipt of '{0}' local presence categories by raising categories received event.",
			               allCategories.Count());

			EventUtilities.SafeRaise(
				this, ref LocalPresenceCategoriesReceived,
				() => new PresenceCategoriesReceivedEventArgs(allCategories));
		}
	}
}
