/*
 * Identical members and values to the V175 set, so numeric casts between matching enums keep their
 * meaning.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V176
{
	public enum V176MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}

	public enum V176MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V176ConversationsOrderingMode
	{
		MostRecentMessage = 0x0,

		Alphabetical = 0x1
	}
}
