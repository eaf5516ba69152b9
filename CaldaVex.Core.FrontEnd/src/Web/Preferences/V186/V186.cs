/*
 * Adds contacts ordering to the V184 set; its Alphabetical is 0 while conversation ordering's
 * Alphabetical is 1, so equal names do not mean equal numbers.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V186
{
	public enum V186MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V186MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V186ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V186MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}

	public enum V186ContactsOrderingMode
	{
		Alphabetical,

		Presence
	}
}
