using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// A container for details pertaining to newly added or removed messages.
    /// </summary>
    /// <typeparam name="TMessage">The type of message added or removed.</typeparam>
    internal sealed class MessagesChangedEventArgs<TMessage> : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the MessagesChangedEventArgs class.
        /// </summary>
        /// <param name="modelId">
        /// The unique identifier of the model for which the event relates.
        /// </param>
        /// <param name="messagesAdded">
        /// The messages added to the messages model with <paramref name="modelId"/>.
        /// </param>
        /// <param name="messagesRemoved">
        /// The messages removed from the messages model with <paramref name="modelId"/>.
        /// </param>
        /// <param name="changeReason">
        /// The reason for the changed of message.
        /// </param>
        public MessagesChangedEventArgs(string modelId,
                                        IEnumerable<TMessage> messagesAdded,
                                        IEnumerable<TMessage> messagesRemoved,
                                        MessagesChangeReason changeReason)
        {
            // Unlike the state-change arguments, an empty model identifier is refused here, not
            // only a null one.
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");
            // Both lists must be non-null; a change with nothing on one side passes an empty
            // sequence instead.
            AssertionHelper.NotNull(messagesAdded, "messagesAdded");
            AssertionHelper.NotNull(messagesRemoved, "messagesRemoved");

            ModelId = modelId;
            // The sequences are kept as given rather than copied, so a lazily evaluated source is
            // enumerated each time a handler reads it.
            MessagesAdded = messagesAdded;
            MessagesRemoved = messagesRemoved;
            ChangeReason = changeReason;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier of the messages model for which the event relates.
        /// </summary>
        public string ModelId { get; }

        /// <summary>
        /// Gets the messages added.
        /// </summary>
        public IEnumerable<TMessage> MessagesAdded { get; }

        /// <summary>
        /// Gets the messages removed.
        /// </summary>
        public IEnumerable<TMessage> MessagesRemoved { get; }

        /// <summary>
        /// The reason for the changed of message.
        /// </summary>
        public MessagesChangeReason ChangeReason { get; }

        #endregion
    }
}
