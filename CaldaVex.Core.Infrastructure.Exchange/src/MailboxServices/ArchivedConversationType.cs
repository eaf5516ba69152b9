namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    /// <summary>
    /// Defines the kinds of conversation that can be archived.
    /// </summary>
    public enum ArchivedConversationType
    {
        /// <summary>
        /// A private conversation between two parties.
        /// </summary>
        Private = 0,

        /// <summary>
        /// A conversation with multiple parties.
        /// </summary>
        Multiparty = 1
    }
}
