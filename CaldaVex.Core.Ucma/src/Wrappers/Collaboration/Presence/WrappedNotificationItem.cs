namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{

    /// <summary>
    /// Composite class that describes the underlying publish operation and the presence category or
    /// role category instance that the notification applies to in Microsoft Skype for Business Online
    /// and management client through the Unified Communications Managed API (UCMA).
    /// </summary>
    /// <typeparam name="TNotification">Type of the underlying presence category or role category instance that the notification applies to.</typeparam>
    public class WrappedNotificationItem<TNotification>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedNotificationItem{TNotification}"/> class.
        /// </summary>
        /// <param name="item">The underlying presence category or role category instance that the notification applies to.</param>
        /// <param name="operation">A <see cref="WrappedPublishOperation"/> value that specifies the publish operation.</param>
        public WrappedNotificationItem(TNotification item, WrappedPublishOperation operation)
        {
            // The item is not checked, so a null item is possible for reference types.
            this.Item = item;
            // The operation tells the reader how to apply the item, for example whether it is
            // being added or removed.
            this.Operation = operation;
        }

        /// <summary>
        /// Gets the underlying presence category or role category instance that the notification applies to.
        /// </summary>
        /// <value>
        /// The underlying presence category or role category instance that the notification applies to.
        /// </value>
        public TNotification Item { get; }

        /// <summary>
        /// Gets the underlying publish operation.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedPublishOperation"/> value that specifies the publish operation.
        /// </value>
        public WrappedPublishOperation Operation { get; }
    }
}
