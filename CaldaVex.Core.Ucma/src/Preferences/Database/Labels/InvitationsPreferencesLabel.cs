/*
 * Itemised label for invitation items: domain PV. and name Invitation give manager type
 * PV.InvitationPreferencesListManager, key Invitations and item type PV.InvitationPreferencesVO.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class InvitationsPreferencesLabel : AbstractItemisedPreferencesLabel<IInvitationPreferenceItem>
	{
		public const string InvitationsLabel = "kedzie.Invitations";

		private const string InvitationsDomain = "PV.";
		private const string InviationName = "Invitation";

		public InvitationsPreferencesLabel() : base(InvitationsDomain, InviationName, new InvitationPreferenceItemFactory())
		{ }
	}
}
