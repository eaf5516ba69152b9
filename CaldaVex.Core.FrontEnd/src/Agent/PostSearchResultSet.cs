namespace CaldaVex.Core.FrontEnd.Agent
{
    using System.Collections.Generic;

    /// <summary>
    /// A collection of posts returned as a result of a post search.
    /// </summary>
    public sealed class PostSearchResultSet
    {
        /// <summary>
        /// Gets or sets the ID of the channel the posts where within.
        /// </summary>
        /// <value>The ID of the channel.</value>
        public string ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the number of matching posts found for the criteria supplied.
        /// </summary>
        /// <value>The number of matching posts found.</value>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the maximum message id.
        /// </summary>
        /// <value>The maximum message id.</value>
        public string MaxMessageId { get; set; }

        /// <summary>
        /// Gets or sets a list of messages.
        /// </summary>
        /// <value>The messages - <see cref="Message"/>.</value>
        public IEnumerable<Message> Messages { get; set; }

        /// <summary>
        /// Gets or sets the minimum message id.
        /// </summary>
        /// <value>The minimum message id.</value>
        public string MinMessageId { get; set; }
    }
}
