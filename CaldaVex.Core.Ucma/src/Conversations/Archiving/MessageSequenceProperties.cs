namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Represents the sequence properties of a message.
    /// </summary>
    internal sealed class MessageSequenceProperties
    {
        #region construction

        /// <summary>
        /// Initialises a new <see cref="MessageSequenceProperties"/> class.
        /// </summary>
        /// <param name="id">The ID of the message.</param>
        /// <param name="sequenceId">The sequential identifier for the message.</param>
        public MessageSequenceProperties(string id, long sequenceId)
        {
            // Neither value is checked here, so a null ID or any sequence number is stored as
            // given.
            this.Id = id;
            this.SequenceId = sequenceId;
        }

        #endregion



        #region properties

        /// <summary>
        /// Gets the ID of the message.
        /// </summary>
        public string Id
        {
            get;
        }

        /// <summary>
        /// Gets the sequential identifier for the message.
        /// </summary>
        public long SequenceId
        {
            get;
        }

        #endregion
    }
}
