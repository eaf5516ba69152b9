/*
 * Converts between the multiparty chat model and the protocol updates sent to clients.
 * CreateSendableMultipartyUpdate builds the update for one update type from the model's current
 * values. GetUpdateTypeFromUpdate maps an update back to its type for reverting, and
 * IsMultipartyChatStateChanged decides whether a model state change is visible in the protocol.
 * Two private helpers translate model states and connector modality flags into their protocol
 * counterparts; unknown states, update types and update classes all throw ArgumentException.
 */
using System;
using System.Collections.ObjectModel;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using ConnectorChatModalities = CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Implementation of <see cref="IMultipartyChatDeltaUtilities" />.
    /// </summary>
    internal sealed class MultipartyChatDeltaUtilities : IMultipartyChatDeltaUtilities
    {
        #region Implementation of the IMultipartyChatDeltaUtilities

        /// <see cref="IMultipartyChatDeltaUtilities.IsMultipartyChatStateChanged" />
        public bool IsMultipartyChatStateChanged(MultipartyChatModelState previousMultipartyChatState, MultipartyChatModelState newMultipartyChatState)
        {
            // Both states are mapped to protocol states first, so Ended and Disposed compare equal
            // while Joining to Joined counts as a change. Throws for a model state the mapping
            // does not know.
            return GetMultipartyChatState(previousMultipartyChatState) != GetMultipartyChatState(newMultipartyChatState);
        }

        /// <see cref="IMultipartyChatDeltaUtilities.CreateSendableMultipartyUpdate" />
        public AbstractMultipartyChatUpdate CreateSendableMultipartyUpdate(MultipartyChatUpdateType updateType, IMultipartyChatModel multipartyChatModel)
        {
            AssertionHelper.NotNull(multipartyChatModel, "multipartyChatModel");

            // Each branch reads the model at call time, so the update carries the latest value
            // rather than the one that triggered the change.
            switch (updateType)
            {
                case MultipartyChatUpdateType.SubjectUpdate:
                    return new MultipartyChatNameUpdate(multipartyChatModel.Subject);
                case MultipartyChatUpdateType.ParticipantCountUpdate:
                    return new MultipartyChatParticipantCountUpdate(multipartyChatModel.ParticipantCount);
                case MultipartyChatUpdateType.MultipartyStateUpdate:
                    var metadata = new Collection<AbstractMetadata>();

                    // Only an incoming chat carries its active modalities as metadata; for every
                    // other state the metadata collection is sent empty.
                    if (multipartyChatModel.State == MultipartyChatModelState.Incoming)
                    {
                        metadata.Add(new MultipartyChatActiveModalitiesMetadata(GetSupportedChatModalities(multipartyChatModel.ActiveModalities)));
                    }

                    // Disposed is reported as Ended through GetMultipartyChatState, together with
                    // the last state change reason and the originating private chat id.
                    return new MultipartyChatStateUpdate(GetMultipartyChatState(multipartyChatModel.State), multipartyChatModel.LastStateChangeReason, metadata, multipartyChatModel.OriginatorPrivateChatId);
                case MultipartyChatUpdateType.ActiveModalitiesUpdate:
                    return new MultipartyChatActiveModalitiesUpdate(GetSupportedChatModalities(multipartyChatModel.ActiveModalities));
                default:
                    throw new ArgumentException(string.Format("Cannot get the sendable update for unknown update type '{0}'", updateType));
            }
        }

        /// <see cref="IMultipartyChatDeltaUtilities.GetUpdateTypeFromUpdate" />
        public MultipartyChatUpdateType GetUpdateTypeFromUpdate(AbstractMultipartyChatUpdate update)
        {
            AssertionHelper.NotNull(update, "update");

            // Checked with is, in the same order as the switch above; this is the inverse of
            // CreateSendableMultipartyUpdate, e.g. a MultipartyChatNameUpdate maps back to
            // SubjectUpdate.
            if (update is MultipartyChatNameUpdate)
            {
                return MultipartyChatUpdateType.SubjectUpdate;
            }
            
            if (update is MultipartyChatParticipantCountUpdate)
            {
                return MultipartyChatUpdateType.ParticipantCountUpdate;
            }
            
            if (update is MultipartyChatStateUpdate)
            {
                return MultipartyChatUpdateType.MultipartyStateUpdate;
            }
            
            if (update is MultipartyChatActiveModalitiesUpdate)
            {
                return MultipartyChatUpdateType.ActiveModalitiesUpdate;
            }

            // Any other update subclass is rejected, which also stops MultipartyChatDelta.Revert
            // before it changes anything.
            throw new ArgumentException(string.Format("Cannot get the update type for update '{0}' as the type is not known", update));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the multiparty chat state from the multiparty chat model state.
        /// </summary>
        /// <param name="multipartyChatModelState">The multiparty chat model state to translate.</param>
        /// <returns>A channel state that represents the multiparty chat model state.</returns>
        private static MultipartyChatState GetMultipartyChatState(MultipartyChatModelState multipartyChatModelState)
        {
            // Ended and Disposed both map to Ended, so the protocol has no disposed state; each
            // other model state maps to the protocol state of the same name.
            switch (multipartyChatModelState)
            {
                case MultipartyChatModelState.Creating:
                    return MultipartyChatState.Creating;
                case MultipartyChatModelState.Ended:
                case MultipartyChatModelState.Disposed:
                    return MultipartyChatState.Ended;
                case MultipartyChatModelState.Idle:
                    return MultipartyChatState.Idle;
                case MultipartyChatModelState.Joined:
                    return MultipartyChatState.Joined;
                case MultipartyChatModelState.Joining:
                    return MultipartyChatState.Joining;
                case MultipartyChatModelState.Incoming:
                    return MultipartyChatState.Incoming;
                case MultipartyChatModelState.InLobby:
                    return MultipartyChatState.InLobby;
            }
            // Reached for any model state value not listed above.
            throw new ArgumentException(string.Format("Cannot get multiparty chat state from unknown multiparty chat model state '{0}'", multipartyChatModelState));
        }

        /// <summary>
        /// Translates the multiparty chat model chat modalities into <see cref="SupportedChatModalities"/>.
        /// </summary>
        /// <param name="connectorChatModalities">The connector chat modalities to translate.</param>
        /// <returns>The supported chat modalities.</returns>
        private static SupportedChatModalities GetSupportedChatModalities(ConnectorChatModalities connectorChatModalities)
        {
            // Starts from None and sets one protocol flag per recognised connector flag; only
            // Message and Audio are carried over, e.g. Message|Audio gives Message|Audio, and a
            // value with neither gives None.
            var supportedChatModalities = SupportedChatModalities.None;

            if (connectorChatModalities.HasFlag(ConnectorChatModalities.Message))
            {
                supportedChatModalities |= SupportedChatModalities.Message;
            }

            if (connectorChatModalities.HasFlag(ConnectorChatModalities.Audio))
            {
                supportedChatModalities |= SupportedChatModalities.Audio;
            }

            return supportedChatModalities;
        }

        #endregion
    }
}
