using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
	/// <summary>
	/// Holds the preferences for a specific contact.
	/// </summary>
	internal sealed class V164ContactPreference
	{
		/// <summary>
		/// Only the id is required; the name may be null.
		/// </summary>
		public V164ContactPreference(string id, string name)
		{
			AssertionHelper.NotNull(id, nameof(id));

			Id = id;
			Name = name;
		}

		/// <summary>
		/// The ID of the contact.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// The name of the contact.
		/// </summary>
		public string Name { get; }

	}
}
