/*
 * Tracks whether the current state of one private chat model still has to be flushed, holding that
 * as a FlushMechanism value in stateFlushState. Each PrivateChatStateChanged event from the model
 * resets the value to None and raises DeltaChanged with the chat id. Flush passes
 * DeltaUtilities.FlushDeltaProperty a producer of PrivateChatStateUpdate, the current value and a
 * setter for it. Revert takes the persistent part back out through RevertPersistentFlush. Dispose
 * must be called to detach from the model.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats
{
    /// <summary>
    ///     Encapsulates a delta in a <see cref="IPrivateChatStateModel" />.
    /// </summary>
    internal sealed class PrivateChatStateDelta : IPrivateChatStateDelta
    {
        private readonly IPrivateChatStateModel privateChatStateModel;
        /// <summary>
        /// Flush mechanisms that have already delivered the current state; it is None after
        /// construction and after every model change.
        /// </summary>
        private FlushMechanism stateFlushState;


        public PrivateChatStateDelta(IPrivateChatStateModel privateChatStateModel)
        {
            AssertionHelper.NotNull(privateChatStateModel, nameof(privateChatStateModel));

            this.privateChatStateModel = privateChatStateModel;
            // The model holds on to this handler until Dispose removes it.
            this.privateChatStateModel.PrivateChatStateChanged += OnPrivateChatStateChanged;

            stateFlushState = FlushMechanism.None;
        }


        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Dispose()
        {
            privateChatStateModel.PrivateChatStateChanged -= OnPrivateChatStateChanged;
        }

        /// <inheritdoc />
        public PrivateChatStateUpdate Flush(FlushMechanism flushMechanism)
        {
            // FlushDeltaProperty decides from flushMechanism and the current stateFlushState
            // whether the producer runs and what flush state is stored through the setter.
            return DeltaUtilities.FlushDeltaProperty(flushMechanism, () =>
                {
                    PrivateChatState privateChatState = privateChatStateModel.PrivateChatState;
                    Logger.Verbose(
                        "Flushing private chat state delta for private chat '{0}' using flush mechanism '{1}' with state '{2}'.",
                        privateChatStateModel.Id, flushMechanism,
                        privateChatState,
                        privateChatStateModel.CurrentIncomingMessage?.ToString() ?? "<none>"
                    );

                    // HasFlag is also true for a combined value that contains Persistent, so the
                    // model is told of a persistent flush in that case too.
                    if (flushMechanism.HasFlag(FlushMechanism.Persistent))
                    {
                        privateChatStateModel.NotifyPersistentFlushHasOccurred();
                    }

                    return new PrivateChatStateUpdate(privateChatStateModel.PrivateChatState);
                }, stateFlushState, flushState => { stateFlushState = flushState; }, $"conversation state for '{privateChatStateModel.Id}'");
        }


        /// <inheritdoc />
        public void Revert()
        {
            // Only the flush state is rolled back; unlike a model change, Revert raises no
            // DeltaChanged.
            FlushMechanism revertedFlushState = stateFlushState.RevertPersistentFlush();

            Logger.Verbose(
                "Reverting private chat state delta flush state for private chat '{0}' to '{1}' - private chat state is '{2}'.",
                privateChatStateModel.Id, revertedFlushState,
                privateChatStateModel.PrivateChatState);

            stateFlushState = revertedFlushState;
        }


        public override string ToString()
        {
            return $"[Private Chat State Delta: Chat ID='{privateChatStateModel.Id}']";
        }


        private void OnPrivateChatStateChanged(object sender,
            PrivateChatStateChangedEventArgs privateChatStateChangedEventArgs)
        {
            // Every change resets to None whatever the event arguments hold, so the next flush of
            // any mechanism sees the state as pending.
            FlushMechanism newFlushState = FlushMechanism.None;

            Logger.Verbose(
                "Handling private chat state change in '{0}' with reason by resetting flush state from '{1}' to '{2}' and raising private chat delta changed.",
                privateChatStateModel.Id, stateFlushState, newFlushState);

            stateFlushState = newFlushState;
            // The raised arguments carry the chat id and null, not the new state; listeners call
            // Flush to get the state itself.
            this.SafeRaise(ref DeltaChanged,
                new DeltaChangedEventArgs<object>(privateChatStateModel.Id, null));
        }
    }
}
