namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using System;

    /// <summary>
    /// One hashtag of a conversation: how many messages carry it and when it was last received.
    /// The hashtag model updates both values in place as messages come and go.
    /// </summary>
    internal sealed class Hashtag
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Hashtag"/> class.
        /// </summary>
        /// <param name="count">The number of messages carrying the hashtag.</param>
        /// <param name="lastReceivedTime">When the hashtag was last received.</param>
        public Hashtag(int count, DateTimeOffset lastReceivedTime)
        {
            this.Count = count;
            this.LastReceivedTime = lastReceivedTime;
        }

        /// <summary>
        /// Gets or sets the number of messages carrying the hashtag.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets when the hashtag was last received.
        /// </summary>
        public DateTimeOffset LastReceivedTime { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Hashtag: Count='{this.Count}', Last Received='{this.LastReceivedTime}']";
        }
    }
}
