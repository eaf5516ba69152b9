using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    /// <summary>
    /// A group model collection for when groups are disabled: it holds no group models, and every
    /// change request is ignored without error.
    /// </summary>
    internal sealed class DisabledGroupModelCollection : AbstractModelCollection<IGroupModel>, IGroupModelCollection
    {
        #region Construction

        /// <summary>
        /// Initializes an instance of the DisabledGroupModelCollection class.
        /// </summary>
        public DisabledGroupModelCollection() :
            base("disabled group models", "DisabledGroupModelCollection")
        {
        }

        /// <summary>
        /// Callers can use this collection in place of a working one without checking whether
        /// groups are enabled.
        /// </summary>
        public void JoinGroup(string groupId)
        {
            // Do nothing - these group models cannot be joined
        }

        public void AddGroup(string groupId, string lastKnownGroupName)
        {
            // Do nothing & ignore adding
        }

        public void AddAndJoinGroup(string groupId, string lastKnownGroupName)
        {
            // Do nothing & ignore adding and joining
        }

        public void LeaveGroup(string groupId)
        {
            // Do nothing - ignore leaving a disabled group model
        }

        public void RemoveGroup(string groupId)
        {
            // Do nothing - ignore removing a disabled group model
        }

        #endregion
    }
}
