using System;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using CaldaVex.Core.Ucma.Session;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default implementation of <see cref="IInitialPresenceAutoPublicationStrategy"/>.
	/// </summary>
	internal sealed class InitialPresenceAutoPublicationStrategy : IInitialPresenceAutoPublicationStrategy
	{
		/// <summary>
		/// An <see cref="bool"/> value indicating whether or not an initial presence state has been registered.
		/// </summary>
		private bool initialPresenceHasBeenRegistered;

		/// <summary>
		/// Registers an initial presence state and audio capability to be auto-published after user login, and
		/// returns the appropriate <see cref="IInitialPresenceAutoPublicationSettings"/>.
		/// </summary>
		/// <param name="initialPresenceState">
		/// An initial presence state to register and include in the auto-publication settings for the user session.
		/// </param>
		/// <param name="isAudioSupported">
		/// A value indicating whether the initial presence for the user session should include support for an
		/// audio endpoint.
		/// </param>
		/// <returns>
		/// The <see cref="IInitialPresenceAutoPublicationSettings"/>.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <paramref name="initialPresenceState"/> has been restricted from auto-publication using this strategy.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// An initial presence state has been registered earlier using this strategy.
		/// </exception>
		public IInitialPresenceAutoPublicationSettings RegisterInitialPresenceState(
			PresenceState? initialPresenceState, bool isAudioSupported = false)
		{
			// The state is validated before the registered flag is checked, so an invalid state
			// throws ArgumentException even on a repeated call.
			if (initialPresenceState.HasValue)
				UcmaAssertionHelper.ValidUserPresenceState(initialPresenceState.Value, "initialPresenceState");

			// Only one registration is allowed per instance; the flag is not synchronized, so
			// concurrent calls can both pass this check.
			if (initialPresenceHasBeenRegistered)
			{
				throw new InvalidOperationException("Cannot register initial presence as initial presence has " +
				                                    "already been registered.");
			}

			initialPresenceHasBeenRegistered = true;

			// With no initial state given, presence is published as Available.
			return new PresenceInitialAutoPublicationSettings(
				initialPresenceState.HasValue
					? (WrappedPresenceState) ModelToWrappedTypeConverter.ToWrappedPresenceState(initialPresenceState.Value)
					: WrappedPresenceState.Available, isAudioSupported);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return "[Extended Initial Presence Auto-Publication Strategy]";
		}
	}
}
