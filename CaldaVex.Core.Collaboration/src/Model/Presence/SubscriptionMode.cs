/*
 * Lists the two presence subscription modes, new contact and transient.
 */
namespace CaldaVex.Core.Collaboration.Model.Presence
{
    public enum SubscriptionMode
    {
        NewContact,
        Transient
    }
}
