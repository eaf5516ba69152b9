using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	/// <summary>
	/// Chat room list label; its item type becomes "PV.GroupChannelPreferencesVO".
	/// </summary>
	internal sealed class ChatRoomPreferencesLabel : AbstractItemisedPreferencesLabel<IChatRoomPreferenceItem>
	{
		public const string GroupChannelsLabel = "kedzie.GroupChannels";

		private const string ChannelDomain = "P.Domain.Channel.";
		private const string GroupChannelName = "GroupChannel";	// Named this way as it conflicts with a type in the SfB API, not meant to communicate the type of chat.

		public ChatRoomPreferencesLabel() : base(ChannelDomain, GroupChannelName, new ChatRoomPreferenceItemFactory())
		{ }
	}
}
