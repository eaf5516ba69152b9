using System;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Session;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default thread-safe implementation of <see cref="IInitialPresenceAutoPublicationStrategy"/>.
	/// </summary>
	internal sealed class DisabledInitialPresenceAutoPublicationStrategy : IInitialPresenceAutoPublicationStrategy
	{
		/// <summary>
		/// The disabled presence initial auto-publication settings.
		/// </summary>
		private static readonly 
			DisabledPresenceInitialAutoPublicationSettings DisabledPresenceInitialAutoPublicationSettings =
				new DisabledPresenceInitialAutoPublicationSettings();
		
		/// <summary>
		/// Registers an initial presence state and audio capability to be auto-published after user login, and
		/// returns the appropriate <see cref="IInitialPresenceAutoPublicationSettings"/>.
		/// </summary>
		/// <param name="initialPresenceState">
		/// An initial presence state to register and include in auto-publication settings for the user session.
		/// </param>
		/// <param name="isAudioSupported">
		/// A value indicating whether the initial presence for the user session should include support for an
		/// audio endpoint.
		/// </param>
		/// <returns>
		/// The <see cref="IInitialPresenceAutoPublicationSettings"/>.
		/// </returns>
		/// <exception cref="NotSupportedException">
		/// Always, as it is not supported to set any initial presence state as presence publication is disabled.
		/// </exception>
		public IInitialPresenceAutoPublicationSettings RegisterInitialPresenceState(
			PresenceState? initialPresenceState, bool isAudioSupported = false)
		{
			// Only the no-op call, with no state and no audio, succeeds; anything that would
			// publish presence is rejected.
			if (initialPresenceState.HasValue)
				throw new NotSupportedException("Cannot publish initial presence as presence publication is disabled.");

			if (isAudioSupported)
				throw new NotSupportedException("Cannot publish audio is supported as presence publication is " +
				                                "disabled");

			// The same shared settings instance is returned for every call, and registration may
			// be repeated.
			return DisabledPresenceInitialAutoPublicationSettings;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return "[Disabled Initial Presence Auto-Publication Strategy]";
		}
	}
}
