/*
 * Creates a new ChatRoomPreferenceItem from its default template on every call, returned as
 * IChatRoomPreferenceItem.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class ChatRoomPreferenceItemFactory : IPreferenceItemFactory<IChatRoomPreferenceItem>
    {
        // public methods ************************************************
        public IChatRoomPreferenceItem CreateInstance()
        {
            return new ChatRoomPreferenceItem();
        }
    }
}
