/*
 * Flags enum of mobile platforms; each value is a single bit, so values combine with |.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
	[Flags]
	public enum MobilePlatforms
	{
		None = 0,
		Apple = 1,

		Generic = 8,

		Android = 16,
	}
}
