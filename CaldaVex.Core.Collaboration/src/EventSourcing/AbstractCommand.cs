namespace CaldaVex.Core.Collaboration.EventSourcing
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents an abstraction over an incoming command.
    /// </summary>
    internal abstract class AbstractCommand : ICommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractCommand"/> class.
        /// </summary>
        /// <param name="requestId">
        /// The request ID.
        /// </param>
        protected AbstractCommand(string requestId)
        {
            // The request ID is checked here and again in CommitAsync, where it is stamped on
            // every event the command generates.
            AssertionHelper.NotNullOrEmpty(requestId, "requestId");
            this.RequestId = requestId;
        }
        
        /// <summary>
        /// Gets the command ID.
        /// </summary>
        public string RequestId { get; }

        /// <summary>
        /// When overridden gets a <see cref="string" /> representing the object.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> representing the object.
        /// </returns>
        public abstract override string ToString();
    }
}
