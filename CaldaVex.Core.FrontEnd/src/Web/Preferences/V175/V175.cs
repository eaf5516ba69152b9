/*
 * Layout, read-marking and conversation ordering enums, each holding the values zero and one.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V175
{
	public enum V175MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}

	public enum V175MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V175ConversationsOrderingMode
	{
		MostRecentMessage = 0x0,

		Alphabetical = 0x1
	}
}
