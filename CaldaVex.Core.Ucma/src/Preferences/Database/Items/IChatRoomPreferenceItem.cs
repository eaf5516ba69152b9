namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// The preferences item of one chat room in the dock.
    /// </summary>
    internal interface IChatRoomPreferenceItem : IChatPreferenceItem
    {
    }
}
