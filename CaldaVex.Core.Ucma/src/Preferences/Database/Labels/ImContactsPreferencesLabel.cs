/*
 * Itemised label for IM contact items: domain P.Domain.Channel. and name IMChannel give manager
 * type P.Domain.Channel.IMChannelPreferencesListManager, key IMChannels and item type
 * PV.IMChannelPreferencesVO.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class ImContactsPreferencesLabel : AbstractItemisedPreferencesLabel<IImContactPreferenceItem>
	{
		public const string ImChannelsLabel = "kedzie.IMChannels";

		private const string ChannelDomain = "P.Domain.Channel.";
		private const string ImChannelName = "IMChannel";

		public ImContactsPreferencesLabel() : base(ChannelDomain, ImChannelName, new ImContactPreferenceItemFactory())
		{ }
	}
}
