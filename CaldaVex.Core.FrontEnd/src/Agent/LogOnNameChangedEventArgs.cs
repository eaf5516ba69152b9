namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;

    /// <summary>
    /// An event argument class for the change of a Collaboration Agent's log on name.
    /// </summary>
    public sealed class LogOnNameChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="LogOnNameChangedEventArgs" /> class.
        /// </summary>
        /// <param name="newLogOnName">The new log on name.</param>
        /// <param name="oldLogOnName">The old log on name.</param>
        public LogOnNameChangedEventArgs(string newLogOnName, string oldLogOnName)
        {
            // Both values are stored exactly as given; neither is checked for null or compared, so
            // an event may report equal old and new names.
            NewLogOnName = newLogOnName;
            OldLogOnName = oldLogOnName;
        }


        /// <summary>
        /// Gets the old log on name.
        /// </summary>
        /// <value>The old log on name.</value>
        public string OldLogOnName { get; }

        /// <summary>
        /// Gets the new log on name.
        /// </summary>
        /// <value>The new log on name.</value>
        public string NewLogOnName { get; }
    }
}
