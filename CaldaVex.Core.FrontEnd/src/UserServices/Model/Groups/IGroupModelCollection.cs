namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    using System;

    /// <summary>
    /// An interface exposing the functionality to manage a group's state.
    internal interface IGroupModelCollection : IModelCollection<IGroupModel>, IDisposable
    {
        /// <summary>
        /// Join a group.
        /// <param name="groupId">The group id.</param>
        void JoinGroup(string groupId);

        /// <summary>
        /// Add a group to the model.
        /// <param name="groupId">The group Id.</param>
        /// <param name="lastKnownGroupName">The most recently known group name.</param>
        void AddGroup(string groupId, string lastKnownGroupName);

        /// <summary>
        /// Join a group and add into model.
        /// <param name="groupId">The group Id.</param>
        /// <param name="lastKnownGroupName">The most recently known group name.</param>
        void AddAndJoinGroup(string groupId, string lastKnownGroupName);

        /// <summary>
        /// Leave a group.
        /// <param name="groupId">The group id.</param>
        void LeaveGroup(string groupId);

        /// <summary>
        /// Remove a group from the model.
        /// <param name="groupId">The group id.</param>
        void RemoveGroup(string groupId);
    }
}
