namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Composite class that describes the properties of a conversation that is managed in
    /// Microsoft Skype for Business Online and management client through the Unified Communications
    /// Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedConversationProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedConversationProperties"/> class.
        /// </summary>
        /// <param name="priority">Describes the priority of a conference.</param>
        /// <param name="subject">Describes the subject of a conference.</param>
        public WrappedConversationProperties(string priority, string subject)
        {
            // Neither value is checked, so null or empty priority and subject pass through
            // unchanged and readers must allow for them.
            this.Priority = priority;
            this.Subject = subject;
        }

        /// <summary>
        /// Gets the priority of a conference.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> instance that specifies the priority of a conference.
        /// </value>
        public string Priority { get; }

        /// <summary>
        /// Gets the subject of a conference.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> instance that specifies the subject of a conference.
        /// </value>
        public string Subject { get; }
    }
}
