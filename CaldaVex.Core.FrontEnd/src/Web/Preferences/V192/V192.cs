/*
 * Unchanged from the V191 set; casting a value between matching enums of the two sets yields the
 * same-named member.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V192
{
	public enum V192MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V192MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V192ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V192MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum V192ContactsOrderingMode
	{
		Alphabetical,

		Presence
	}
}
