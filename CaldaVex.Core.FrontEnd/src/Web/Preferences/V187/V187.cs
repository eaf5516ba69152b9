/*
 * Same members and implicit numbering as the V186 set: Alphabetical 0 and Presence 1 for contacts,
 * Expanded 0 through ProfilePictures 2 for display.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V187
{
	public enum V187MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V187MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V187ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V187MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum V187ContactsOrderingMode
	{
		Alphabetical,

		Presence
	}
}
