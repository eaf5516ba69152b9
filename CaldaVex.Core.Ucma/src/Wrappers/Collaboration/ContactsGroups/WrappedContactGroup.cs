/*
 * Immutable pair of a contact group's integer id and its name. Neither value is checked.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups
{
    public sealed class WrappedContactGroup
    {
        #region Constructors

        public WrappedContactGroup(int groupId, string groupName)
        {
            this.GroupId = groupId;
            this.Name = groupName;
        }

        #endregion 

        #region Properties

        public string Name { get; }

        public int GroupId { get; }

        #endregion
    }
}
