/*
 * Creates a new InvitationPreferenceItem from its default template on every call, returned as
 * IInvitationPreferenceItem.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class InvitationPreferenceItemFactory : IPreferenceItemFactory<IInvitationPreferenceItem>
    {
        // public methods ************************************************
        public IInvitationPreferenceItem CreateInstance()
        {
            return new InvitationPreferenceItem();
        }
    }
}
