namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    /// <summary>
    /// Describes the states of a <see cref="GroupAliasModel"/>.
    /// </summary>
    internal enum GroupAliasModelState
    {
        /// <summary>
        /// The model's local user's alias has not been initialized.
        /// </summary>
        Initial,
        /// <summary>
        /// The model's local user's alias feature is disabled.
        /// </summary>
        Disabled,
        /// <summary>
        /// The local user's alias is initializing.
        /// </summary>
        Initializing,
        /// <summary>
        /// The local user is not published.
        /// </summary>
        NotPublished,
        /// <summary>
        /// The local user is publishing.
        /// </summary>
        Publishing,
        /// <summary>
        /// The local user is published.
        /// </summary>
        Published,
        /// <summary>
        /// The local user is unpublishing.
        /// </summary>
        Unpublishing,
        /// <summary>
        /// The model has been disposed.
        /// </summary>
        Disposed,
    }
}
