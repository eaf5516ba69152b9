using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// Captures all aspects of a contact preference that require frontend caching on mobile devices.
	/// </summary>
	/// <remarks>This class is final to avoid issues with object over-sharing, interface proliferation, and problems extending persisted data.</remarks>
	internal sealed class MobileContactPreference
	{
		public string Id { get; }

		public string Name { get; }

		/// <summary>
		/// Name may be null; only the ID is required.
		/// </summary>
		public MobileContactPreference(string id, string name)
		{
			AssertionHelper.NotNull(id, nameof(id));

			Id = id;
			Name = name;
		}
	}
}
