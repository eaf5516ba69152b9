namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// The preferences item of one IM contact in the dock.
    /// </summary>
    internal interface IImContactPreferenceItem : IChatPreferenceItem
    {
    }
}
