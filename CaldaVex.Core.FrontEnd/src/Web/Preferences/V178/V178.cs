/*
 * Extends the V176 set with a whitespace mode.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V178
{
	public enum V178MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}


	public enum V178MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}

	public enum V178ConversationsOrderingMode
	{
		MostRecentMessage = 0x0,

		Alphabetical = 0x1
	}

	/// <summary>
	/// Expanded and Collapsed match the first two display-mode numbers used in the V184 set.
	/// </summary>
	public enum V178MessageWhitespaceMode
	{
		Expanded = 0,

		Collapsed = 1
	}
}
