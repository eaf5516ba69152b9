namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Message ids are millisecond timestamps made unique across calls, so two ids created in the
    /// same millisecond must still differ.
    /// </summary>
    interface IMessageIdManager
    {
        /// <summary>
        /// Generates a UNIX Epoch Millisecond Timestamp which is checked against previously generated
        /// message ID's for uniqueness.
        /// </summary>
        /// <returns>A unique UNIX Epoch Millisecond Timestamp which can be used as a message ID.</returns>
        long GenerateMessageId();
    }
}
