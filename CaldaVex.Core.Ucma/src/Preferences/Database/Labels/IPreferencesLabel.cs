/*
 * Label whose contents are loaded from a string and saved back to one.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
    internal interface IPreferencesLabel
    {
        void Load(string data);

        string Save();
    }
}
