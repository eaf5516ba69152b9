/*
 * Ordering and display enums here omit explicit values, so the compiler numbers them from zero and
 * ProfilePictures is 2.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V184
{
	public enum V184MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V184MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V184ConversationsOrderingMode
	{
		MostRecentMessage,

		Alphabetical
	}

	public enum V184MessageDisplayMode
	{
		Expanded,

		Collapsed,

		ProfilePictures,
	}
}
