using System;
using System.Diagnostics.CodeAnalysis;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// A container for details pertaining to model state changes.
    /// </summary>
    /// <typeparam name="TState">The type of state for which the event relates.</typeparam>
    internal sealed class MessagesModelStateChangedEventArgs<TState> : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the MessagesModelStateChangedEventArgs class.
        /// </summary>
        /// <param name="modelId">
        /// The unique identifier of the model for which the event relates.
        /// </param>
        /// <param name="previousState">
        /// The state prior to the state change triggering the event.
        /// </param>
        /// <param name="state">
        /// The state subsequent to the state change triggering the event.
        /// </param>
        public MessagesModelStateChangedEventArgs(string modelId,
                                                  TState previousState,
                                                  TState state)
        {
            // Only the identifier is checked here; an empty string passes, and either state may be
            // null or the default of TState.
            AssertionHelper.NotNull(modelId, "modelId");

            // All three values are fixed at construction, so a handler sees the same pair of
            // states even if the model changes again afterwards.
            ModelId = modelId;
            PreviousState = previousState;
            State = state;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier of the messages model for which the event relates.
        /// </summary>
        public string ModelId { get; }

        /// <summary>
        /// Gets the state prior to the state change triggering the event.
        /// </summary>
        public TState PreviousState { get; }

        /// <summary>
        /// Gets the state subsequent to the state change triggering the event.
        /// </summary>
        public TState State { get; }

        #endregion
    }
}
