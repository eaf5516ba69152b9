/*
 * Keeps one message summary delta per model in the underlying summary model collection and merges
 * their change notifications into a single DeltaChanged event. Each delta built in CreateModel is
 * subscribed to OnDeltaChanged, which re-raises the child's event args unchanged, so listeners see
 * the conversation ID of the summary that changed. CleanUpModel removes that subscription before
 * disposing the delta, so a discarded delta cannot raise through this collection again. Revert
 * fans out to every delta held in ModelsById.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using System;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Concrete collection of <see cref="IConversationMessageSummaryDelta"/> instances that implements <see cref="IConversationMessageSummaryDeltaCollection"/>.
    /// </summary>
    internal sealed class ConversationMessageSummaryDeltaCollection :
        AbstractModelDependentCollection<IConversationMessageSummaryDelta, IConversationMessageSummaryModel>,
        IConversationMessageSummaryDeltaCollection
    {
        /// <summary>
        /// Creates a new conversation message summary delta collection bound to the specified underlying model collection.
        /// </summary>
        /// <param name="conversationMessageSummaryModelCollection">The underlying model collection.</param>
        public ConversationMessageSummaryDeltaCollection(IModelCollection<IConversationMessageSummaryModel> conversationMessageSummaryModelCollection)
            : base(conversationMessageSummaryModelCollection, "conversation message summary", nameof(ConversationMessageSummaryDeltaCollection))
        {
            // No op.
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Revert()
        {
            Logger.Verbose("Reverting entire private chat state delta by reverting '{0}' individual deltas.", ModelsById.Count);

            // Each summary delta's Revert only marks it unflushed, so after this loop the next
            // Flush on each delta again returns a full update, unless that summary's last message
            // text is null or empty.
            foreach (var messagesDelta in ModelsById.Values)
            {
                messagesDelta.Revert();
            }
        }

        /// <inheritdoc />
        protected override IConversationMessageSummaryDelta CreateModel(string modelId, IConversationMessageSummaryModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            // The new delta subscribes to the model's PropertiesChanged in its constructor and
            // starts in the unflushed state.
            var messagesDelta = new ConversationMessageSummaryDelta(underlyingModel);
            messagesDelta.DeltaChanged += OnDeltaChanged;

            return messagesDelta;
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IConversationMessageSummaryDelta model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
