namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
    /// <summary>
    /// Specifies the kinds of chat.
    /// </summary>
    public enum ChatType
    {
        /// <summary>
        /// A one-to-one conversation with a user.
        /// </summary>
        Private,

        /// <summary>
        /// A conversation with a group.
        /// </summary>
        Group,

        /// <summary>
        /// A multi-party conversation with a group of users.
        /// </summary>
        Multiparty,
    }
}
