/*
 * Tracks which participants of one multiparty chat have changes not yet sent, and turns them into
 * protocol update messages on demand. The model's state and modality events mark participant ids
 * with the kinds of update they need and raise DeltaChanged. Flush or FlushParticipantErrorUpdates
 * then read the current participant data from the model, build state and modality updates, and
 * drop the flushed ids from the pending map. A Revert overload puts ids back so a later flush
 * sends them again. The pending map is the only mutable state, and the event handlers, the flushes
 * and the reverts all share it.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

    internal sealed class MultipartyChatParticipantsDelta
        : IMultipartyChatParticipantsDelta
    {
        #region Data

        private readonly IMultipartyChatParticipantsModel multipartyChatParticipantsModel;

        /// <summary>
        /// Pending work keyed by participant id: each set says whether that participant's state,
        /// its active modalities or both must be sent on the next flush. An id can stay here after
        /// it leaves the model, and Flush then reports it as Left.
        /// </summary>
        private IDictionary<string, ISet<MultipartyChatParticipantsUpdateType>> nonFlushedUpdates;

        #endregion

        #region Construction

        public MultipartyChatParticipantsDelta(IMultipartyChatParticipantsModel multipartyChatParticipantsModel)
        {
            AssertionHelper.NotNull(multipartyChatParticipantsModel, "multipartyChatParticipantsModel");

            this.multipartyChatParticipantsModel = multipartyChatParticipantsModel;

            /* Assume that at the start all participants have an update */
            this.nonFlushedUpdates = this.multipartyChatParticipantsModel.ChatParticipantsById.Keys.ToDictionary(
                id => id,
                _ => (ISet<MultipartyChatParticipantsUpdateType>)new HashSet<MultipartyChatParticipantsUpdateType>
                {
                    MultipartyChatParticipantsUpdateType.ParticipantState,
                    MultipartyChatParticipantsUpdateType.ParticipantActiveModalities
                });

            // Subscribing only after the pending map is built means every handler adds to an
            // existing map; Dispose removes these same two handlers.
            this.multipartyChatParticipantsModel.MultipartyChatParticipantsStateChanged += this.OnMultipartyChatParticipantsStateChanged;
            this.multipartyChatParticipantsModel.MultipartyChatParticipantModalitiesChanged += this.OnMultipartyChatParticipantModalitiesChanged;
        }

        #endregion

        #region IMultipartyChatParticipantsUpdate

        /// <summary>
        /// Raised with the chat id and no payload whenever work is added through the model events
        /// or through the Revert overload that takes an update; the parameterless Revert raises
        /// nothing.
        /// </summary>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Only unsubscribes from the model; the pending map is kept, so a flush after Dispose
        /// still returns what was queued before it.
        /// </summary>
        public void Dispose()
        {
            this.multipartyChatParticipantsModel.MultipartyChatParticipantsStateChanged -= this.OnMultipartyChatParticipantsStateChanged;
            this.multipartyChatParticipantsModel.MultipartyChatParticipantModalitiesChanged -= this.OnMultipartyChatParticipantModalitiesChanged;
        }

        /// <summary>
        /// Only flushes update for participants in the Left state with last statechange reason defined.
        /// This update will be sent to the backend. All other updates will be ignored because we are the ones
        /// that will leave the mcuae model and we don't want to send updates to the backend before mcuae is left
        /// yet update locally (when Modality state change -> unmute) to keep in sync with the mcuae model manager.
        /// This issue causes issues with the Web Client when receiving the muted modalities update after leaving.
        /// </summary>
        public MultipartyChatParticipantsUpdate FlushParticipantErrorUpdates()
        {
            // An empty pending map yields null rather than an empty update, as in Flush.
            if (!this.nonFlushedUpdates.Any())
            {
                return null;
            }

            // Ignores the pending flags and builds a state-only update for each pending id still
            // in the model that is Left with a reason set. Example: with a pending and Left with a
            // reason, and b pending and Joined, the result holds only a and b stays pending. If no
            // id matches, a non-null update with no participants is returned.
            Dictionary<string, IEnumerable<AbstractMultipartyChatParticipantUpdate>> flushedUpdates = this.nonFlushedUpdates.
                Where(update => this.multipartyChatParticipantsModel.ChatParticipantsById.ContainsKey(update.Key) &&
                    this.multipartyChatParticipantsModel.ChatParticipantsById[update.Key].State == Model.MultipartyChatParticipants.MultipartyChatParticipantState.Left &&
                    this.multipartyChatParticipantsModel.ChatParticipantsById[update.Key].LastStateChangeReason.HasValue).
                ToDictionary(
                    kvp => kvp.Key, 
                    kvp => GetMultipartyChatParticipantUpdates(this.multipartyChatParticipantsModel.ChatParticipantsById[kvp.Key],EnumerableUtilities.ToEnumerable(MultipartyChatParticipantsUpdateType.ParticipantState)));
            // Rebuilds the map rather than removing in place, keeping every unmatched id with its
            // original flags for the next Flush.
            this.nonFlushedUpdates = this.nonFlushedUpdates
                .Where(update => !flushedUpdates.ContainsKey(update.Key))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            return new MultipartyChatParticipantsUpdate(flushedUpdates);
        }

        public MultipartyChatParticipantsUpdate Flush()
        {
            if (!this.nonFlushedUpdates.Any())
            {
                return null;
            }

            // Read once so every pending id is checked against the same participant map.
            IReadOnlyDictionary<string, MultipartyChatParticipantModel> actualParticipants = this.multipartyChatParticipantsModel.ChatParticipantsById;

            Dictionary<string, IEnumerable<AbstractMultipartyChatParticipantUpdate>> flushedUpdates =
                this.nonFlushedUpdates.ToDictionary(
                        update => update.Key,
                        update =>
                            {
                                // Builds only the kinds flagged for this id, from the model's
                                // current values rather than values captured when the change
                                // happened.
                                if (actualParticipants.ContainsKey(update.Key))
                                {
                                    return GetMultipartyChatParticipantUpdates(
                                        actualParticipants[update.Key],
                                        update.Value);
                                }
                                else
                                {
                                    // An id no longer in the model is reported as Left with no
                                    // reason, so the receiver still learns the participant is
                                    // gone.
                                    IEnumerable<AbstractMultipartyChatParticipantUpdate> updates = new MultipartyChatParticipantStateUpdate(Protocol.Model.Multiparty.MultipartyChatParticipantState.Left, null).ToEnumerable();
                                    return updates;
                                }
                            });

            // ToDictionary has already evaluated every lambda, so clearing does not affect the
            // returned updates; later events start a new batch.
            this.nonFlushedUpdates.Clear();

            Logger.Verbose("Flushing '{0}' multiparty chat partipant list updates in multiparty chat participants model '{1}'.", flushedUpdates.Count, this.multipartyChatParticipantsModel.MultipartyChatId);

            return new MultipartyChatParticipantsUpdate(flushedUpdates);
        }

        public void Revert()
        {
            // Full revert: the pending map is replaced with every id now in the model, each
            // flagged for both kinds, so the next Flush sends a complete snapshot; pending ids no
            // longer in the model are dropped.
            var participantIds = 
                       this.multipartyChatParticipantsModel.ChatParticipantsById.Keys.ToArray();

            Logger.Verbose(
                "Reverting multiparty chat participants delta for model '{0}' by adding '{1}' non flushed participant Ids.",
                this.multipartyChatParticipantsModel.MultipartyChatId,
                participantIds.Length);

            // All participants must be added back to the pending updates
            this.nonFlushedUpdates = participantIds.ToDictionary(
                id => id,
                _ => (ISet<MultipartyChatParticipantsUpdateType>)new HashSet<MultipartyChatParticipantsUpdateType>
                {
                    MultipartyChatParticipantsUpdateType.ParticipantState,
                    MultipartyChatParticipantsUpdateType.ParticipantActiveModalities
                });
        }

        public void Revert(MultipartyChatParticipantsUpdate multipartyChatParticipantsUpdate)
        {
            AssertionHelper.NotNull(multipartyChatParticipantsUpdate, "multipartyChatParticipantsUpdate");

            // Each flushed id is restored with the kinds found in its own update list, merged into
            // any flags that arrived since that flush.
            var participantIds = multipartyChatParticipantsUpdate.UpdatedParticipants.Keys;

            Logger.Verbose(
                "Reverting multiparty chat participants delta for model '{0}' by adding '{1}' participants.",
                this.multipartyChatParticipantsModel.MultipartyChatId,
                participantIds.Count);

            // All participants must be added back to the pending updates
            foreach (var participantId in participantIds)
            {
                // A state update restores both kinds through AddStateUpdateForParticipant.
                // Example: an update holding only a modalities entry for p restores just
                // ActiveModalities for p.
                if (multipartyChatParticipantsUpdate.UpdatedParticipants[participantId].Any(u => u is MultipartyChatParticipantStateUpdate))
                {
                    this.AddStateUpdateForParticipant(participantId);
                }
                if (multipartyChatParticipantsUpdate.UpdatedParticipants[participantId].Any(u => u is MultipartyChatParticipantModalitiesUpdate))
                {
                    this.AddModalitiesUpdateForParticipant(participantId);
                }
            }

            // Revert doesn't cause any update to our model - we raise our delta changed so the model can be flushed into 
            // a new delta.
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs<object>(this.multipartyChatParticipantsModel.MultipartyChatId, null));
        }

        /// <summary>
        /// Maps the model's participant state to the protocol enum and builds up to two updates for
        /// the requested kinds. A state outside Joining, Joined and Left throws ArgumentException.
        /// A modalities update is produced only for a Joined participant, so an id flagged for both
        /// kinds but Left yields just a state update, and one flagged only for modalities while
        /// Joining yields an empty list.
        /// </summary>
        private static IEnumerable<AbstractMultipartyChatParticipantUpdate> GetMultipartyChatParticipantUpdates(
            MultipartyChatParticipantModel participantModel,
            IEnumerable<MultipartyChatParticipantsUpdateType> updateTypes)
        {
            List<AbstractMultipartyChatParticipantUpdate> updates = new List<AbstractMultipartyChatParticipantUpdate>();

            if (updateTypes.Contains(MultipartyChatParticipantsUpdateType.ParticipantState))
            {
                Protocol.Model.Multiparty.MultipartyChatParticipantState state;
                switch (participantModel.State)
                {
                    case Model.MultipartyChatParticipants.MultipartyChatParticipantState.Joining:
                        state = Protocol.Model.Multiparty.MultipartyChatParticipantState.Joining;
                        break;
                    case Model.MultipartyChatParticipants.MultipartyChatParticipantState.Joined:
                        state = Protocol.Model.Multiparty.MultipartyChatParticipantState.Joined;
                        break;
                    case Model.MultipartyChatParticipants.MultipartyChatParticipantState.Left:
                        state = Protocol.Model.Multiparty.MultipartyChatParticipantState.Left;
                        break;
                    default:
                        throw new ArgumentException(
                            string.Format(
                                "Cannot get multiparty chat participant update for unrecognized multiparty chat participant state '{0}'.",
                                participantModel.State),
                            "participantModel");
                }

                updates.Add(new MultipartyChatParticipantStateUpdate(
                    state,
                    participantModel.LastStateChangeReason));
            }
            if (updateTypes.Contains(MultipartyChatParticipantsUpdateType.ParticipantActiveModalities))
            {
                if (participantModel.State == Model.MultipartyChatParticipants.MultipartyChatParticipantState.Joined)
                {
                    updates.Add(new MultipartyChatParticipantModalitiesUpdate(
                        participantModel.ActiveModalities,
                        participantModel.IsAudioMuted));
                }
            }

            return updates;
        }

        #endregion

        #region Observers

        /// <summary>
        /// Flags both kinds: whether modalities are emitted depends on the state, so a participant
        /// that becomes Joined also gets its modalities on the next flush.
        /// </summary>
        private void OnMultipartyChatParticipantsStateChanged(
            object sender,
            MultipartyChatParticipantsStateChangedEventArgs eventArgs)
        {
            foreach (var participantId in eventArgs.ParticipantIds)
            {
                this.AddStateUpdateForParticipant(participantId);
            }

            // Raised once per event, after every id in it is flagged.
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs<object>(this.multipartyChatParticipantsModel.MultipartyChatId, null));
        }

        private void OnMultipartyChatParticipantModalitiesChanged(
            object sender,
            MultipartyChatParticipantModalitiesChangedEventArgs eventArgs)
        {
            this.AddModalitiesUpdateForParticipant(eventArgs.ParticipantId);

            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs<object>(this.multipartyChatParticipantsModel.MultipartyChatId, null));
        }

        private void AddStateUpdateForParticipant(string participantModelId)
        {
            // Creates the set on first use; HashSet.Add ignores a kind already pending, so
            // repeated events leave one entry per kind.
            if (!this.nonFlushedUpdates.ContainsKey(participantModelId))
            {
                this.nonFlushedUpdates.Add(participantModelId, new HashSet<MultipartyChatParticipantsUpdateType>());
            }

            this.nonFlushedUpdates[participantModelId].Add(MultipartyChatParticipantsUpdateType.ParticipantState);
            this.nonFlushedUpdates[participantModelId].Add(MultipartyChatParticipantsUpdateType.ParticipantActiveModalities);
        }

        private void AddModalitiesUpdateForParticipant(string participantModelId)
        {
            if (!this.nonFlushedUpdates.ContainsKey(participantModelId))
            {
                this.nonFlushedUpdates.Add(participantModelId, new HashSet<MultipartyChatParticipantsUpdateType>());
            }

            this.nonFlushedUpdates[participantModelId].Add(MultipartyChatParticipantsUpdateType.ParticipantActiveModalities);
        }
        #endregion
    }
}
