/*
 * Decides from the supported modalities which presence states are published and which presence
 * operations are allowed. Machine and user state publishing, and setting machine state, setting
 * user state or resetting presence state, all require the InstantMessaging flag. Aggregate state
 * is never published.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserPresencePublicationPolicy : IPresencePublicationPolicy
	{
		private readonly SupportedModalities supportedModalities;

		public bool PublishMachineState
		{
			get
			{
				// HasFlag is true whenever the InstantMessaging bit is set, whatever other
				// modalities are combined with it.
				return this.supportedModalities.HasFlag(SupportedModalities.InstantMessaging);
			}
		}

		public bool PublishAggregateState
		{
			get
			{
				return false;
			}
		}

		public bool PublishUserState
		{
			get
			{
				return this.supportedModalities.HasFlag(SupportedModalities.InstantMessaging);
			}
		}

		public UserPresencePublicationPolicy(SupportedModalities supportedModalities)
		{
			this.supportedModalities = supportedModalities;
		}

		public void AssertValidPresenceOperation(PresenceOperationType presenceOperationType)
		{
			// Each of the three checks throws NotSupportedException only when InstantMessaging is
			// missing; any other operation type passes without a check.
			if (presenceOperationType == PresenceOperationType.SetMachineState && !this.supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
			{
				throw new NotSupportedException("Cannot set machine state as IM is not enabled.");
			}
			if (presenceOperationType == PresenceOperationType.SetUserState && !this.supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
			{
				throw new NotSupportedException("Cannot set user state as IM is not enabled.");
			}
			if (presenceOperationType == PresenceOperationType.ResetPresenceState && !this.supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
			{
				throw new NotSupportedException("Cannot reset user state as IM is not enabled.");
			}
		}

		public override string ToString()
		{
			return string.Format("[UserPresencePublicationPolicy: SupportedModalities='{0}']", this.supportedModalities);
		}
	}
}
