namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    /// <summary>
    /// A container for results of an attempt to update the group metadata.
    /// </summary>
    internal sealed class GroupMetadataUpdateResult
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the GroupMetadataUpdateResult class.
        /// </summary>
        /// <param name="updatedGroupProperties">
        /// The updated group properties after the update was attempted.
        /// </param>
        /// <param name="newChatHistoryEnabledState">
        /// The new chat history enabled state for the group or <c>null</c> if the state could not be determined after
        /// the update was attempted.
        /// </param>
        public GroupMetadataUpdateResult(GroupProperties updatedGroupProperties,
                                         bool? newChatHistoryEnabledState)
        {
            // Neither value is checked; the group properties may be null and the history state is
            // null when it is not known.
            this.UpdatedGroupProperties = updatedGroupProperties;
            this.NewChatHistoryEnabledState = newChatHistoryEnabledState;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the updated group properties after the update was attempted.
        /// </summary>
        public GroupProperties UpdatedGroupProperties { get; }

        /// <summary>
        /// Gets the new chat history enabled state for the group or <c>null</c> if the state could not
        /// be determined after the update was attempted.
        /// </summary>
        public bool? NewChatHistoryEnabledState { get; }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return string.Format("[GroupMetadataUpdateResult: Updated Group Properties='{0}', New Chat History Enabled State='{1}']",
                                 UpdatedGroupProperties,
                                 NewChatHistoryEnabledState?.ToString() ?? "<none>");
        }

        #endregion
    }
}
