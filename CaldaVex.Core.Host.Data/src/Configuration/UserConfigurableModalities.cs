/*
 * Declares bit flags for the modalities a user can choose; both set together is 3.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration
{
	[Flags]
	public enum UserConfigurableModalities
	{
		None      = 0,
		InstantMessaging = 1,
		GroupChat = 2,
	}
}
