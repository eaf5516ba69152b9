/*
 * Custom preferences label holding a single string value that can be read and written.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
    internal interface ICustomPreferencesLabel
    {
        string Value { get; set; }
    }
}
