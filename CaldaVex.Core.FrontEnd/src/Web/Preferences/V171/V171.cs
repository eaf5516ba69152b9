/*
 * A read-only per-chat notification switch plus three bit-flag option sets that are combined with
 * bitwise OR.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171
{
	public interface IV171WebCustomNotificationPreference
	{
		bool IsEnabled { get; }

		string ChatId { get; }
	}

	[Flags]
	public enum V171WebGlobalNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		LiveStream = 0x2,

		Mentions = 0x4,

		Alerts = 0x8,

		Ims = 0x10
	}

	[Flags]
	public enum V171WebCustomPrivateNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		Alerts = 0x2
	}

	/// <summary>
	/// Mentions is 0x2 here but 0x4 in the global set, so casting raw numbers between these sets
	/// changes meaning.
	/// </summary>
	[Flags]
	public enum V171WebCustomGroupNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		Mentions = 0x2,

		Alerts = 0x4
	}
}
