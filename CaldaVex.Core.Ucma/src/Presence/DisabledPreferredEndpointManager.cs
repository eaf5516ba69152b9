using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default thread-safe implementation of <see cref="IPreferredEndpointManager"/>.
	/// </summary>
	internal sealed class DisabledPreferredEndpointManager : IPreferredEndpointManager
	{
		/// <inheritdoc />
		public event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged
		{
			// Handlers are discarded, so ActiveEndpointChanged is never raised.
			add { }
			remove { }
		}

		/// <inheritdoc />
		/// <exception cref="NotSupportedException">
		/// Always, as it is not supported to set the endpoint state as active as presence publication is disabled
		/// and thus the preferred endpoint is always the primary and active.
		/// </exception>
		public void SetActive(bool isEndpointActive)
		{
			// Both true and false are rejected.
			throw new NotSupportedException("Cannot set the endpoint active state as this operation is not supported " +
			                                "by the disabled preferred endpoint manager.");
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}
	}
}
