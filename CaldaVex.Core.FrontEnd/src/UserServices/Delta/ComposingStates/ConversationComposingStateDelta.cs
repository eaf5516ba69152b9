/*
 * Collects the net per-user composing changes for one conversation, driven by the model's added
 * and removed events. Each entry maps a user id to true for composing or false for not composing,
 * and an opposite event cancels a pending entry, so add-then-remove leaves nothing to send. Flush
 * moves the entries into a ConversationComposingStateUpdate and clears the map. Revert(update)
 * restores entries only where the model still agrees with them, while Revert() rebuilds the map
 * from the model. A DisposalFlag lets Dispose run once, and every other member asserts after
 * disposal, event handlers included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    internal sealed class ConversationComposingStateDelta
        : IConversationComposingStateDelta
    {
        public ConversationComposingStateDelta(IConversationComposingStateModel composingStateModel)
        {
            AssertionHelper.NotNull(composingStateModel, "composingStateModel");

            this.composingStateModel = composingStateModel;

            // User ids are compared ignoring case, so "Ann" and "ann" share one entry.
            composingStatesById = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

            this.composingStateModel.ComposingUserAdded += OnComposingUserAdded;
            this.composingStateModel.ComposingUserRemoved += OnComposingUserRemoved;
        }

        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        public void Dispose()
        {
            // TrySet succeeds only for the first caller, so repeated Dispose calls do not
            // unsubscribe twice.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            composingStateModel.ComposingUserAdded -= OnComposingUserAdded;
            composingStateModel.ComposingUserRemoved -= OnComposingUserRemoved;
        }

        public ConversationComposingStateUpdate Flush()
        {
            disposalFlag.AssertNotDisposed("Cannot update composing state as this instance has been disposed.");

            // An empty delta yields null instead of an empty update, so callers can tell there is
            // nothing to send.
            if (!composingStatesById.Any())
            {
                return null;
            }

            Logger.Verbose("Flushing '{0}' composing states for conversation '{1}'", composingStatesById.Count,
                composingStateModel.ConversationId);

            // The copy is required because the map is cleared on the next line; passing the map
            // itself would leave the update empty.
            var composingStates = new Dictionary<string, bool>(composingStatesById, StringComparer.OrdinalIgnoreCase);
            composingStatesById.Clear();
            return new ConversationComposingStateUpdate(composingStates);
        }

        /// <summary>
        /// Puts back entries from an update whose send did not go through. Example: the update held
        /// ann=true. If ann is still composing in the model, ann=true returns to the delta. If ann
        /// has since stopped, the entry is skipped, because the model no longer matches the value
        /// that was flushed.
        /// </summary>
        public void Revert(ConversationComposingStateUpdate update)
        {
            AssertionHelper.NotNull(update, "update");
            disposalFlag.AssertNotDisposed("Cannot revert the delta for the given update as this instance has been disposed.");

            foreach (var composingState in update.ComposingStates)
            {
                var userId = composingState.Key;

                var currentComposingState = composingStateModel.IsComposingUser(userId);
                var stateWasReverted = currentComposingState == composingState.Value;

                if (stateWasReverted)
                {
                    Logger.Verbose(
                        "Reverting composing state for user '{0}' in conversation '{1}' to '{2}'", userId,
                        composingStateModel.ConversationId, currentComposingState ? "composing" : "not-composing");

                    // This overwrites any entry recorded since the flush; the value written is the
                    // model's current state, which equals the flushed one.
                    composingStatesById[userId] = currentComposingState;

                    continue;
                }

                Logger.Verbose(
                    "Ignoring reverting composing state for user '{0}' in conversation '{1}' " +
                    "as the current composing state '{2}' is not the reverted state '{3}'", userId,
                    composingStateModel.ConversationId, currentComposingState ? "composing" : "not-composing",
                    composingState.Value ? "composing" : "not-composing");
            }
        }

        /// <summary>
        /// Users the model does not list as composing get no entry, so any pending false entry is
        /// dropped rather than re-sent.
        /// </summary>
        public void Revert()
        {
            disposalFlag.AssertNotDisposed("Cannot revert the delta as this instance has been disposed.");

            var composingUsers = composingStateModel.ComposingUsers;
            Logger.Verbose(
                "Reverting composing state delta for conversation '{0}' by clearing current delta and adding '{1}' composing users from the model",
                composingStateModel.ConversationId, composingUsers.Count());

            composingStatesById.Clear();

            foreach (var composingUser in composingUsers)
            {
                composingStatesById[composingUser] = true;
            }
        }

        private void OnComposingUserAdded(object sender, ComposingUserChangedEventArgs composingUserChangedEventArgs)
        {
            disposalFlag.AssertNotDisposed("Cannot add a composing user id to the model as this instance has been disposed.");

            var userId = composingUserChangedEventArgs.UserId;

            // deltaHasUserAsComposing is only meaningful when alreadyInDelta is true.
            var alreadyInDelta = composingStatesById.TryGetValue(userId, out bool deltaHasUserAsComposing);

            // Example: a remove recorded ann=false, then ann starts composing again before a
            // flush; the two events cancel and ann leaves the delta.
            if (alreadyInDelta && !deltaHasUserAsComposing)
            {
                Logger.Verbose(
                    "Handling composing user '{0}' being added to conversation '{1}' by removing the composing state from the delta as it negates the current delta state 'not-composing'",
                    userId, composingStateModel.ConversationId);

                composingStatesById.Remove(userId);

                return;
            }

            if (alreadyInDelta)
            {
                Logger.Verbose(
                    "Handling composing user '{0}' being added to conversation '{1}' by taking no action as it is already in the delta as 'composing'.",
                    userId, composingStateModel.ConversationId);

                return;
            }

            Logger.Verbose(
                "Handling composing user '{0}' being added to conversation '{1}' by adding to the delta as 'composing'", userId, composingStateModel.ConversationId);

            // DeltaChanged is raised only when an entry is added; cancellations and no-op cases
            // return without notifying.
            composingStatesById[userId] = true;

            // The event carries the conversation id and a null payload.
            var deltaChangedEventArgs = new DeltaChangedEventArgs<object>(composingStateModel.ConversationId, null);
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }

        private void OnComposingUserRemoved(object sender, ComposingUserChangedEventArgs composingUserChangedEventArgs)
        {
            disposalFlag.AssertNotDisposed("Cannot remove a composing user id from the model as this instance has been disposed.");

            var userId = composingUserChangedEventArgs.UserId;

            var alreadyInDelta = composingStatesById.TryGetValue(userId, out bool deltaHasUserAsComposing);

            // Mirror of the added case: a pending true entry is cancelled by this removal.
            if (alreadyInDelta && deltaHasUserAsComposing)
            {
                Logger.Verbose(
                    "Handling composing user '{0}' being removed from conversation '{1}' by removing the composing state from the delta as it negates the current delta state 'composing'",
                    userId, composingStateModel.ConversationId);

                composingStatesById.Remove(userId);

                return;
            }

            if (alreadyInDelta)
            {
                Logger.Verbose(
                    "Handling composing user '{0}' being removed from conversation '{1}' by taking no action as it is already in the delta as 'not-composing'.",
                    userId, composingStateModel.ConversationId);

                return;
            }

            Logger.Verbose(
                "Handling composing user '{0}' being removed from conversation '{1}' by adding to the delta as 'not-composing'", userId, composingStateModel.ConversationId);

            // False records that the user stopped composing, which Flush reports just like a
            // start.
            composingStatesById[userId] = false;

            var deltaChangedEventArgs = new DeltaChangedEventArgs<object>(composingStateModel.ConversationId, null);
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }

        private readonly IDictionary<string, bool> composingStatesById;
        private readonly IConversationComposingStateModel composingStateModel;
        private readonly DisposalFlag disposalFlag = new DisposalFlag(typeof (ConversationComposingStateDelta).Name);
    }
}
