/*
 * Read-marking is named without the Type suffix here, and grouping and alert display are new, each
 * explicitly zero and one.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V193
{
	public enum V193MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V193MarkingAsReadMode
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V193ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V193MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum V193ContactsOrderingMode
	{
		Alphabetical,

		Presence,
	}

	/// <summary>
	/// Numbers match V193UnreadConversationsGroupingModeDso, though that type is serialized by
	/// name.
	/// </summary>
	public enum V193UnreadConversationsGroupingMode
	{
		Grouped = 0,

		Ungrouped = 1,
	}

	public enum V193AlertMessageDisplayMode
	{
		Badge = 0,

		TextColor = 1,
	}
}
