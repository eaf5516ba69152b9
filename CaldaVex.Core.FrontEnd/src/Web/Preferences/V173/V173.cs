/*
 * Same two enums and values as the V167 set, declared separately.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V173
{
	public enum V173MessageLayoutType
	{
		ParagraphLayout = 0,

		TableLayout = 1
	}

	public enum V173MarkingAsReadModeType
	{
		Automatic = 0,

		Manual = 1,
	}
}
