/*
 * Declares bit flags for the modalities an administrator can configure. These combine with bitwise
 * OR; for example, InstantMessaging | Audio is 1 | 4 = 5.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration
{
	[Flags]
	public enum AdminConfigurableModalities
	{
		None                    = 0,
		InstantMessaging        = 1,
		GroupChat               = 1 << 1,
		Audio                   = 1 << 2,
		PrivateFileTransfer     = 1 << 3
	}
}
