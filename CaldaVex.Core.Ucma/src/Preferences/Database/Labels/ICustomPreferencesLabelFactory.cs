/*
 * Creates new custom preferences label instances.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
    internal interface ICustomPreferencesLabelFactory
    {
        ICustomPreferencesLabel CreateLabel();
    }
}
