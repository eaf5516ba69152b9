namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Criteria for making a channel post search.
    /// </summary>
    public sealed class MessageSearchCriteria
    {
        /// <summary>
        /// Gets or sets the term to search for.
        /// </summary>
        /// <value>The term to search for.</value>
        public string SearchTerm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to search messages with case sensitivity.
        /// </summary>
        /// <value><c>true</c> if search messages case sensitivity should be set; otherwise, <c>false</c>.</value>
        public bool MatchCase { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to match the entire word or just a substring of a word.
        /// </summary>
        /// <value><c>true</c> if search messages entire word should be matched; otherwise, <c>false</c>.</value>
        public bool MatchExact { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to search messages for all terms or a single term.
        /// </summary>
        /// <value><c>true</c> if search messages for all terms; otherwise, <c>false</c>.</value>
        public bool MatchAll { get; set; }

        /// <summary>
        /// Gets or sets the lower timestamp boundary for messages to search.
        /// </summary>
        /// <value>The lower timestamp boundary for messages to search.</value>
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the upper timestamp boundary for messages to search.
        /// </summary>
        /// <value>The upper timestamp boundary for messages to search.</value>
        public string ToDate { get; set; }

        /// <summary>
        /// Gets or sets a specific number of days to search up until today, this setting overrides other date criteria except the OnDate
        /// </summary>
        /// <value> The number of days to search up until today</value>
        [Description("Gets or sets a specific number of days to search up until today, this setting overrides other date criteria except the OnDate")]
        public int DaysBack { get; set; }

        /// <summary>
        /// Gets or sets a specific date to search on, this setting overrides other date criteria.
        /// </summary>
        /// <value> The specific date to search on</value>
        [Description("Gets or sets a specific date to search on, this setting overrides other date criteria.")]
        public string OnDate { get; set; }

        /// <summary>
        /// Gets or sets the upper limit on the number of messages to return.
        /// </summary>
        /// <value>The upper limit on the number of messages to return.</value>
        public int Limit { get; set; }

        /// <summary>
        /// Gets or sets the channels to search.
        /// </summary>
        /// <value>The channels to search.</value>
        public IEnumerable<Uri> ChannelIds { get; set; }
    }
}
