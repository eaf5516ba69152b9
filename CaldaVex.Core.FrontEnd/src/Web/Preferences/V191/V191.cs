/*
 * Repeats the V187 enums unchanged; every member keeps its position, so its number matches the
 * same-named member there.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V191
{
	public enum V191MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V191MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V191ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V191MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum V191ContactsOrderingMode
	{
		Alphabetical,

		Presence
	}
}
