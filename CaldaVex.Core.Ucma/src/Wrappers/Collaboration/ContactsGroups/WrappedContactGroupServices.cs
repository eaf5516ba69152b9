/*
 * Internal constants for the all-contacts group: id 1 and name "~".
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups
{
    internal static class WellKnownGroupIds
    {
        public const int AllContacts = 1;
    }

    internal static class WellKnownGroupNames
    {
        public const string AllContacts = "~";
    }
}
