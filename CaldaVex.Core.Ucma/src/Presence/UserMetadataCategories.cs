/*
 * Exposes one shared array holding the category names "contactCard" and "state".
 */
namespace CaldaVex.Core.Ucma.Presence
{
	internal static class UserMetadataCategories
	{
		public static string[] Categories { get; } = new string[] { "contactCard", "state" };
	}
}
