/*
 * Keeps one conversation messages delta per model in the underlying messages model collection.
 * Each delta is built through the injected factory and is handed the shared private chat state
 * model collection, so its flushes can be reported against it. Every child's DeltaChanged is
 * re-raised from this collection with the same event args, giving listeners one subscription point
 * for message, history state and failed-count changes. Revert resets all children at once, and
 * CleanUpModel detaches and disposes a child so it stops reacting to its model.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Concrete collection of <see cref="IConversationMessagesDelta"/> instances that implements <see cref="IConversationMessagesDeltaCollection{PeerTrackingIdType}"/>.
    /// </summary>
    internal sealed class ConversationMessagesDeltaCollection :
        AbstractModelDependentCollection<IConversationMessagesDelta, IConversationMessagesModel>,
        IConversationMessagesDeltaCollection<object>
    {
        /// <summary>
        /// Handed unchanged to every delta the factory builds, so a delta can report flushes for
        /// its conversation ID to this one shared collection.
        /// </summary>
        private readonly IPrivateChatStateModelCollection privateConversationStateModelCollection;
        private readonly IConversationMessagesDeltaFactory conversationMessagesDeltaFactory;

        /// <summary>
        /// Creates a new conversation message delta collection bound to the specified underlying model collection.
        /// </summary>
        /// <param name="conversationMessagesModelCollection">The underlying model collection.</param>
        /// <param name="privateConversationStateModelCollection">The underlying shared private conversation state model collection used to notify
        /// when message state deltas are flushed.</param>
        /// <param name="conversationMessagesDeltaFactory">The factory instance used to create new delta instances.</param>
        public ConversationMessagesDeltaCollection(IModelCollection<IConversationMessagesModel> conversationMessagesModelCollection,
            IPrivateChatStateModelCollection privateConversationStateModelCollection,
            IConversationMessagesDeltaFactory conversationMessagesDeltaFactory)
            : base(conversationMessagesModelCollection, "conversation messages delta", nameof(ConversationMessageSummaryDeltaCollection))
        {
            // Both dependencies are checked here because they are otherwise used only in
            // CreateModel, where a null would surface only when the first model is added.
            AssertionHelper.NotNull(privateConversationStateModelCollection, nameof(privateConversationStateModelCollection));
            AssertionHelper.NotNull(conversationMessagesDeltaFactory, nameof(conversationMessagesDeltaFactory));

            this.conversationMessagesDeltaFactory = conversationMessagesDeltaFactory;
            this.privateConversationStateModelCollection = privateConversationStateModelCollection;
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Revert()
        {
            Logger.Verbose("Reverting entire conversation message delta by reverting '{0}' individual deltas.", ModelsById.Count);

            // For a ConversationMessagesDelta, Revert clears its pending messages, re-adds the
            // whole model history and marks the history state for flushing, so the next flush
            // round resends everything.
            foreach (IConversationMessagesDelta messagesDelta in ModelsById.Values)
            {
                messagesDelta.Revert();
            }
        }

        /// <inheritdoc />
        protected override IConversationMessagesDelta CreateModel(string modelId, IConversationMessagesModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            IConversationMessagesDelta conversationMessagesDelta = conversationMessagesDeltaFactory.CreateConversationMessagesDelta(underlyingModel,
                privateConversationStateModelCollection);
            // The subscription is made before returning, so changes raised by the new delta are
            // forwarded from the moment the collection holds it.
            conversationMessagesDelta.DeltaChanged += OnDeltaChanged;

            return conversationMessagesDelta;
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IConversationMessagesDelta model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            // Unsubscribing first keeps a delta that is being discarded from forwarding further
            // events through this collection.
            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
