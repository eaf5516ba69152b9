namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The presence publication operation to perform.
    /// </summary>
    public enum WrappedPublishOperation
    {
        /// <summary>
        /// Publishes a new item.
        /// </summary>
        Add,

        /// <summary>
        /// Removes a published item.
        /// </summary>
        Delete,

        /// <summary>
        /// Replaces a published item.
        /// </summary>
        Update
    }
}
