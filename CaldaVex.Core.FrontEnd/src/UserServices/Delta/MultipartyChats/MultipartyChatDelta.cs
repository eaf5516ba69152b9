/*
 * Tracks which parts of one multiparty chat model still have to be sent to the client, and turns
 * those pending parts into protocol updates when they are flushed. Subject, participant count and
 * active modalities are kept as a set of pending update types, drained only by
 * FlushPersistentUpdates. The chat state update is tracked separately through a FlushMechanism
 * value that records whether it went out by push, by persistent flush, or not yet. Model events
 * put entries back into the pending set or reset the state mechanism, and then raise DeltaChanged.
 * The two Revert methods mark updates as pending again. Subscriptions are made in the constructor
 * and removed in Dispose, so every constructed instance has to be disposed to detach it from the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Implementation of the <see cref="IMultipartyChatDelta"/> interface.
    /// </summary>
    internal sealed class MultipartyChatDelta : IMultipartyChatDelta
    {
        /// <summary>
        /// The three update types kept in the pending set; MultipartyStateUpdate is left out
        /// because its flush status is held in chatStateFlushedMechanism instead.
        /// </summary>
        private static readonly IEnumerable<MultipartyChatUpdateType> AllNonStateMultipartyUpdateTypes = new[]
            {
                MultipartyChatUpdateType.SubjectUpdate, MultipartyChatUpdateType.ParticipantCountUpdate,
                MultipartyChatUpdateType.ActiveModalitiesUpdate
            }.CreateEnumerable();

        private readonly IMultipartyChatModel multipartyChatModel;
        private readonly IMultipartyChatDeltaUtilities multipartyDeltaUtilities;

        /// <summary>
        /// Pending non-state update types; a HashSet means a type marked twice before a flush still
        /// produces only one update.
        /// </summary>
        private readonly ISet<MultipartyChatUpdateType> unflushedUpdateTypes;
        /// <summary>
        /// Records which mechanisms have already sent the current chat state; it is reset to None
        /// whenever the state really changes or is reverted.
        /// </summary>
        private FlushMechanism chatStateFlushedMechanism;

        #region Construction
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="multipartyChatModel">The multiparty chat model for which to wrap the delta functionality.</param>
        /// <param name="multipartyDeltaUtilities">The multiparty chat delta utilities to use.</param>
        public MultipartyChatDelta(IMultipartyChatModel multipartyChatModel, IMultipartyChatDeltaUtilities multipartyDeltaUtilities)
        {
            AssertionHelper.NotNull(multipartyChatModel, "multipartyChatModel");
            AssertionHelper.NotNull(multipartyDeltaUtilities, "multipartyDeltaUtilities");

            this.multipartyDeltaUtilities = multipartyDeltaUtilities;
            this.multipartyChatModel = multipartyChatModel;
            // Subscribing here makes the model hold a reference to this delta until Dispose
            // removes these same three handlers.
            multipartyChatModel.MultipartyChatStateChanged += OnMultipartyChatStateChanged;
            multipartyChatModel.MultipartyChatParticipantCountChanged += OnMultipartyChatParticipantCountChanged;
            multipartyChatModel.MultipartyChatActiveModalitiesChanged += OnMultipartyChatActiveModalitiesChanged;

            // All non-state types start as pending and the state starts as unflushed, so the first
            // persistent flush builds an update for each of them.
            unflushedUpdateTypes = new HashSet<MultipartyChatUpdateType>(AllNonStateMultipartyUpdateTypes);
            chatStateFlushedMechanism = FlushMechanism.None;
        }
        #endregion

        #region Implementation of the IMultipartyChatDelta

        /// <see cref="IMultipartyChatDelta.DeltaChanged"/>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <see cref="IMultipartyChatDelta.Dispose"/>
        public void Dispose()
        {
            multipartyChatModel.MultipartyChatStateChanged -= OnMultipartyChatStateChanged;
            multipartyChatModel.MultipartyChatParticipantCountChanged -= OnMultipartyChatParticipantCountChanged;
            multipartyChatModel.MultipartyChatActiveModalitiesChanged -= OnMultipartyChatActiveModalitiesChanged;
        }

        /// <see cref="IMultipartyChatDelta.FlushPersistentUpdates"/>
        public IEnumerable<AbstractMultipartyChatUpdate> FlushPersistentUpdates()
        {
            // The state update comes first in the returned sequence, ahead of the subject, count
            // and modality updates.
            var multipartyChatPersistentUpdates = FlushPersistentStateUpdates();
            if (unflushedUpdateTypes.Any())
            {
                Logger.Verbose("Flushing multiparty chat updates '{0}' for multiparty chat '{1}' with persistent flush mechanism", string.Join(",", unflushedUpdateTypes), multipartyChatModel.Id);
                // ToList builds the updates immediately; a lazy Select over unflushedUpdateTypes
                // would only run after the Clear below and produce nothing. Values are read from
                // the model now, not when the change happened, so several count changes collapse
                // into one update carrying the latest count.
                multipartyChatPersistentUpdates = multipartyChatPersistentUpdates.Concat(
                    unflushedUpdateTypes.Select(updateType => multipartyDeltaUtilities.CreateSendableMultipartyUpdate(updateType, multipartyChatModel)).ToList());
                unflushedUpdateTypes.Clear();
            }

            return multipartyChatPersistentUpdates;
        }

        /// <see cref="IMultipartyChatDelta.FlushPersistentStateUpdates"/>
        public IEnumerable<AbstractMultipartyChatUpdate> FlushPersistentStateUpdates()
        {
            // The requested mechanism, the builder lambda, the current chatStateFlushedMechanism
            // and a callback that marks it through SetAsFlushedViaPersistent are passed to
            // DeltaUtilities.FlushDeltaProperty, whose result may be null, as the ?? below
            // handles.
            var multipartyChatPersistentUpdates = DeltaUtilities.FlushDeltaProperty(
                FlushMechanism.Persistent,
                () =>
                {
                    Logger.Verbose("Flushing multiparty chat state updates for multiparty chat '{0}' with persistent flush mechanism.",
                        multipartyChatModel.Id);
                    return multipartyDeltaUtilities.CreateSendableMultipartyUpdate(MultipartyChatUpdateType.MultipartyStateUpdate, multipartyChatModel).ToEnumerable();
                },
                chatStateFlushedMechanism,
                flushMechanism => { chatStateFlushedMechanism = chatStateFlushedMechanism.SetAsFlushedViaPersistent(); },
                "multiparty persistent state update");

            // Callers always get a sequence, which is empty when no state update was produced.
            return multipartyChatPersistentUpdates ?? Enumerable.Empty<AbstractMultipartyChatUpdate>();
        }

        /// <see cref="IMultipartyChatDelta.FlushPushUpdates"/>
        public IEnumerable<AbstractMultipartyChatUpdate> FlushPushUpdates()
        {
            // Same flow as the persistent state flush, but the callback marks the state through
            // SetAsFlushedViaPush, so push and persistent flushes are both recorded on the same
            // field.
            var multipartyChatPushUpdates = DeltaUtilities.FlushDeltaProperty(
                FlushMechanism.Push,
                () =>
                {
                    Logger.Verbose("Flushing multiparty chat state updates for multiparty chat '{0}' with push flush mechanism.",
                        multipartyChatModel.Id);
                    return multipartyDeltaUtilities.CreateSendableMultipartyUpdate(MultipartyChatUpdateType.MultipartyStateUpdate, multipartyChatModel).ToEnumerable();
                },
                chatStateFlushedMechanism,
                flushMechanism => { chatStateFlushedMechanism = chatStateFlushedMechanism.SetAsFlushedViaPush(); },
                "multiparty push updates");

            return multipartyChatPushUpdates ?? Enumerable.Empty<AbstractMultipartyChatUpdate>();
        }

        /// <see cref="IMultipartyChatDelta.Revert()"/>
        public void Revert()
        {
            Logger.Verbose(
                "Reverting the entire delta for multiparty chat '{0}' by setting the state flush state from '{1}' to '{2}' with unflushed persistent update types '{3}'.",
                multipartyChatModel.Id, chatStateFlushedMechanism, FlushMechanism.None,
                string.Join(",", AllNonStateMultipartyUpdateTypes));
            // UnionWith keeps any types already pending, leaving all three non-state types pending
            // and the state unflushed. Unlike the partial Revert, no DeltaChanged event is raised
            // here.
            unflushedUpdateTypes.UnionWith(AllNonStateMultipartyUpdateTypes);
            chatStateFlushedMechanism = FlushMechanism.None;
        }

        /// <see cref="IMultipartyChatDelta.Revert(IEnumerable{AbstractMultipartyChatUpdate})"/>
        public void Revert(IEnumerable<AbstractMultipartyChatUpdate> multipartyChatUpdates)
        {
            AssertionHelper.NotNull(multipartyChatUpdates, "multipartyChatUpdates");

            // Maps each protocol update back to its type; an update of an unknown class makes
            // GetUpdateTypeFromUpdate throw ArgumentException before ToList finishes, so nothing
            // has been changed yet.
            var multipartyChatUpdateTypes = multipartyChatUpdates.Select(multipartyDeltaUtilities.GetUpdateTypeFromUpdate).ToList();

            // An empty list changes nothing and raises no event.
            if (multipartyChatUpdateTypes.Count == 0)
            {
                Logger.Verbose("Skipping reverting of delta in multiparty chat '{0}' with current state flush mechanism '{1}' for no update types.", multipartyChatModel.Id, chatStateFlushedMechanism);
                return;
            }

            // Only subject, count and modality types go back into the pending set; e.g. reverting
            // [ParticipantCountUpdate, MultipartyStateUpdate] re-adds ParticipantCountUpdate and
            // resets the state below.
            unflushedUpdateTypes.UnionWith(multipartyChatUpdateTypes.Intersect(AllNonStateMultipartyUpdateTypes));

            // Any state update in the list marks the state unflushed for both mechanisms;
            // otherwise the current mechanism is kept.
            var newChatStateFlushedState = multipartyChatUpdateTypes.Any(updateType => updateType == MultipartyChatUpdateType.MultipartyStateUpdate) ? FlushMechanism.None : chatStateFlushedMechanism;

            Logger.Verbose("Reverting delta in multiparty chat '{0}' for multiparty update types '{1}' and reverted chat state flush from the current mechanism state '{2}' to state '{3}'.",
                multipartyChatModel.Id, string.Join(", ", multipartyChatUpdateTypes), chatStateFlushedMechanism, newChatStateFlushedState);

            chatStateFlushedMechanism = newChatStateFlushedState;
            // Raised for any non-empty list, even if every reverted type was already pending.
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(multipartyChatModel.Id, null));
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Handles notification of a multiparty participant count change by marking the participant count update as not flushed and raising delta changed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="multipartyParticipantCountUpdatedEventArgs">The multiparty state changed event arguments.</param>
        private void OnMultipartyChatParticipantCountChanged(object sender, StateChangedEventArgs<int> multipartyParticipantCountUpdatedEventArgs)
        {
            // Add returns false when the type is already pending, so repeated count changes
            // between flushes raise DeltaChanged only once.
            if(!unflushedUpdateTypes.Add(MultipartyChatUpdateType.ParticipantCountUpdate))
            {
                return;
            }
            Logger.Verbose("Handling notification of participants changed for multiparty '{0}' from '{1}' to '{2}' by marking it as not flushed and raising delta changed.",
                multipartyChatModel.Id, multipartyParticipantCountUpdatedEventArgs.PreviousState, multipartyParticipantCountUpdatedEventArgs.NewState);

            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(multipartyChatModel.Id, null));
        }

        /// <summary>
        /// Handles notification of a multiparty state change by setting the state as being flushed by neither persistent or push mechanisms and raising delta changed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="stateChangedEventArgs">The multiparty state changed event arguments.</param>
        private void OnMultipartyChatStateChanged(object sender, StateChangedEventArgs<MultipartyChatModelState> stateChangedEventArgs)
        {
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;
            
            // Compares the protocol states that the model states map to, so a move from Ended to
            // Disposed, both mapped to Ended, is ignored and nothing is resent.
            if (!multipartyDeltaUtilities.IsMultipartyChatStateChanged(previousState, newState))
            {
                Logger.Verbose("Ignoring notification of multiparty state change for multiparty chat '{0}' as the updated state '{1}' does not represent a change.", multipartyChatModel.Id, newState);
                return;
            }

            Logger.Verbose("Handling notification of multiparty state change for multiparty chat '{0}' from '{1}' to '{2}' by declaring delta as changed and marking the delta as not flushed from state '{3}'.", multipartyChatModel.Id, previousState, newState, chatStateFlushedMechanism);
            // Clears the push and the persistent marks at once; unlike the other handlers, a state
            // change that passes the check above always raises DeltaChanged, even if the state was
            // already unflushed.
            chatStateFlushedMechanism = FlushMechanism.None;
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(multipartyChatModel.Id, null));
        }

        /// <summary>
        /// Handles notification of active modalities change by marking the active modalities update as not flushed and raising delta changed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The multiparty chat active modalities changed event arguments.</param>
        private void OnMultipartyChatActiveModalitiesChanged(object sender, MultipartyChatActiveModalitiesChangedEventArgs eventArgs)
        {
            // Same pending-set check as the count handler: a modalities change while the type is
            // already pending only logs.
            if (!unflushedUpdateTypes.Add(MultipartyChatUpdateType.ActiveModalitiesUpdate))
            {
                Logger.Verbose("Ignoring notification of active modalities changed for multiparty '{0}' as it is already marked as not flushed.",
                    multipartyChatModel.Id);
                return;
            }

            Logger.Verbose(
                "Handling notification of active modalities changed for multiparty '{0}' by marking it as not flushed and raising delta changed.",
                multipartyChatModel.Id);
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(multipartyChatModel.Id, null));
        }
        #endregion
    }
}
