/*
 * Hands out a new, empty custom preferences label on every call.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class CustomPreferencesLabelFactory : ICustomPreferencesLabelFactory
	{
		public ICustomPreferencesLabel CreateLabel()
		{
			return new CustomPreferencesLabel();
		}
	}
}
