/*
 * How a filter chooses channels; with no explicit values, AnyChannel is 0 and each later member
 * counts up by one.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Values
{
    internal enum FilterChannelBehavior
    {
        AnyChannel,
        AnyChannelOrPrivateChat,
        AnyPrivateChat,
        SpecifiedChannelsAndPrivateChats,
    }
}
