using System;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects that assist in offsetting group chat server time to local time.
	/// </summary>
	internal interface IServerTimeOffsetHelper : IDisposable
	{
		/// <summary>
		/// Converts the time of the group chat server to the local machine time.
		/// </summary>
		/// <param name="groupChatServerTime">The group chat server time.</param>
		/// <returns>Local machine time.</returns>
		DateTimeOffset ConvertGroupChatServerToLocalTime(DateTime groupChatServerTime);

		/// <summary>
		/// Converts the local time to the timestamp the group chat server expects.
		/// </summary>
		/// <param name="localTime">The local time.</param>
		/// <returns>Time adjusted for server.</returns>
		DateTime ConvertLocalTimeToGroupChatServerTime(DateTimeOffset localTime);
	}
}
