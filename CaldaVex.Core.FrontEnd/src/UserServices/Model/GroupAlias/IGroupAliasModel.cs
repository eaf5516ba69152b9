namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    using System;
    using System.Threading.Tasks;

    using Collaboration.Connectors;
    using Protocol.Model.Groups;

    /// <summary>
    /// An interface for maintaining the local user's alias for a group.
    /// </summary>
    internal interface IGroupAliasModel : IDisposable
    {
        /// <summary>
        /// Occurs when the alias is changed.
        /// </summary>
        event EventHandler<EventArgs> AliasChanged;

        /// <summary>
        /// Occurs when the states of the participant alias model change.
        /// </summary>
        event EventHandler<GroupAliasStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Gets the id of the group that the alias is for.
        /// </summary>
        string GroupId { get; }

        /// <summary>
        /// Gets the local user's alias of the group, if it exists; otherwise null.
        /// </summary>
        string LocalUserAlias { get; }

        /// <summary>
        /// Gets the state of the model.
        /// </summary>
        GroupAliasModelState State { get; }

        /// <summary>
        /// Gets the reason that the last state change occurred. Value will be null if no reason was given.
        /// </summary>
        GroupAliasStateChangeReason? LastStateChangeReason { get; }

        /// <summary>
        /// Sets the state of the model as initializing and waits for the task to complete before setting it as already initialized or disabled.
        /// </summary>
        /// <param name="groupAliasesDiscoveryResultTask">A task that represents the asynchronous operation to retrieve published aliases.</param>
        void Initialize(Task<GroupAliasesDiscoveryResult> groupAliasesDiscoveryResultTask);

        /// <summary>
        /// Sets the model as disabled without initialize the model.
        /// </summary>
        void InitializeAsDisabled();

        /// <summary>
        /// Sets the local user's alias for the group.
        /// <param name="alias">The alias to set.</param>
        void SetAlias(string alias);

        /// <summary>
        /// Sets the local user's alias for the group to null.
        /// </summary>
        void ClearAlias();
    }
}
