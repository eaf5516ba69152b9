using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// Captures all aspects of a group preference that require frontend caching on mobile devices.
	/// </summary>
	/// <remarks>This class is final to avoid issues with object over-sharing, interface proliferation, and problems extending persisted data.</remarks>
	internal sealed class MobileGroupPreference
	{
		public string Id { get; }

		public string Name { get; }

		/// <summary>May be <c>null</c> if the user has not read any messages in this group since downloading preferences for the <b>first</b> time or if they are brand new to a group.</summary>
		public string LastReadId { get; }

		/// <summary>
		/// Only the ID is required; name and last read ID may be null.
		/// </summary>
		public MobileGroupPreference(string id, string name, string lastReadId)
		{
			AssertionHelper.NotNull(id, nameof(id));

			Id = id;
			Name = name;
			LastReadId = lastReadId;
		}
	}
}
