/*
 * Protocol-level preference enums with implicit zero-based numbers, bit-flag notification sets and
 * a read-only per-chat switch; every member matches the same-named member of the V193 set or the
 * V171 flag sets in number.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
	public enum MessageLayoutType
	{
		ParagraphLayout,

		TableLayout
	}

	public enum MarkingAsReadMode
	{
		Automatic,

		Manual,
	}

	public enum ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum ContactsOrderingMode
	{
		Alphabetical,

		Presence,
	}

	public enum UnreadConversationsGroupingMode
	{
		Grouped,

		Ungrouped,
	}

	public enum AlertMessageDisplayMode
	{
		Badge,

		TextColor,
	}

	/// <summary>
	/// Combine with OR: AllMessages | Mentions is 0x5; test a bit with a mask, since HasFlag(None)
	/// is always true.
	/// </summary>
	[Flags]
	public enum WebGlobalNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		LiveStream = 0x2,

		Mentions = 0x4,

		Alerts = 0x8,

		Ims = 0x10,
	}

	[Flags]
	public enum WebCustomPrivateNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		Alerts = 0x2
	}

	[Flags]
	public enum WebCustomGroupNotificationOptions
	{
		None = 0x0,

		AllMessages = 0x1,

		Mentions = 0x2,

		Alerts = 0x4
	}

	public interface IWebCustomNotificationPreference
	{
		bool IsEnabled { get; }

		string ChatId { get; }
	}
}
