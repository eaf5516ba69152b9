/*
 * Two plain enums whose members carry explicit values, zero and one.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V167
{
	public enum V167MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}

	public enum V167MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}
}
