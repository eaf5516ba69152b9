/*
 * Keeps one composing-state delta per model held by the base model collection, creating each
 * through the factory in CreateModel and disposing it in CleanUpModel. Every child's DeltaChanged
 * is re-raised from this collection with the same event args, so a listener subscribes once and
 * still receives the conversation id of the delta that changed. Revert calls the parameterless
 * Revert on every child, rebuilding each from its model.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    internal sealed class ConversationComposingStateDeltaCollection
        : AbstractModelDependentCollection<IConversationComposingStateDelta, IConversationComposingStateModel>,
        IConversationComposingStateDeltaCollection
    {
        public ConversationComposingStateDeltaCollection(IModelCollection<IConversationComposingStateModel> conversationComposingStateModelCollection,
            IConversationComposingStateDeltaFactory conversationComposingStateDeltaFactory)
            : base(conversationComposingStateModelCollection, "conversation composing state delta", "ConversationComposingStateDeltaCollection" )
        {
            // This check runs after the base constructor has already received the same collection.
            AssertionHelper.NotNull(conversationComposingStateModelCollection, "conversationComposingStateModelCollection");
            AssertionHelper.NotNull(conversationComposingStateDeltaFactory, "conversationComposingStateDeltaFactory");

            this.conversationComposingStateDeltaFactory = conversationComposingStateDeltaFactory;
        }

        public event System.EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Only the current children are reverted; each clears its own map and refills it from its
        /// model.
        /// </summary>
        public void Revert()
        {
            Logger.Verbose("Reverting entire conversation composing state delta by reverting '{0}' individual deltas.", ModelsById.Count);

            foreach (var conversationComposingStateDelta in ModelsById.Values)
            {
                conversationComposingStateDelta.Revert();
            }
        }

        protected override IConversationComposingStateDelta CreateModel(string modelId,
            IConversationComposingStateModel underlyingModel)
        {
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            var conversationComposingStateDelta =
                conversationComposingStateDeltaFactory.CreateConversationComposingStateDelta(underlyingModel);
            // Subscribing before returning makes sure no change on the new delta goes unforwarded.
            conversationComposingStateDelta.DeltaChanged += OnConversationComposingStateDeltaChanged;
            return conversationComposingStateDelta;
        }

        protected override void CleanUpModel(IConversationComposingStateDelta model)
        {
            AssertionHelper.NotNull(model, "model");

            // The handler is detached before Dispose so this collection keeps no link to the
            // discarded delta.
            model.DeltaChanged -= OnConversationComposingStateDeltaChanged;
            model.Dispose();
        }

        private void OnConversationComposingStateDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangeEventArgs)
        {
            // The child's args are forwarded unchanged; only the sender becomes this collection.
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangeEventArgs);
        }

        private readonly IConversationComposingStateDeltaFactory conversationComposingStateDeltaFactory;
    }
}
