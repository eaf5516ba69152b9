using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Concrete implementation of <see cref="IConversationMessageSummaryDelta"/>.
    /// </summary>
    internal sealed class ConversationMessageSummaryDelta : IConversationMessageSummaryDelta
    {
        private readonly IConversationMessageSummaryModel conversationMessageSummaryModel;

        /// <summary>
        /// True from construction, so the first flush after creation sends the summary even if no
        /// property has changed since.
        /// </summary>
        private bool deltaNotFlushed;

        /// <summary>
        /// Creates a new conversation message summary delta instance.
        /// </summary>
        /// <param name="conversationMessageSummaryModel">The message summary to track changes to.</param>
        public ConversationMessageSummaryDelta(IConversationMessageSummaryModel conversationMessageSummaryModel)
        {
            AssertionHelper.NotNull(conversationMessageSummaryModel, nameof(conversationMessageSummaryModel));

            this.conversationMessageSummaryModel = conversationMessageSummaryModel;
            this.conversationMessageSummaryModel.PropertiesChanged += OnPropertiesChanged;
            // Starts unflushed so the current summary goes out on the first flush.
            deltaNotFlushed = true;
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Dispose()
        {
            // Detaches from the model so a disposed delta no longer flips the flag or raises
            // DeltaChanged; the model outlives this delta.
            conversationMessageSummaryModel.PropertiesChanged -= OnPropertiesChanged;
        }

        /// <inheritdoc />
        public Protocol.Model.Conversation.ConversationMessageSummaryUpdate Flush()
        {
            // Nothing has changed since the last successful flush, so there is no update to send.
            if (!deltaNotFlushed)
            {
                return null;
            }

            string lastMessageText = conversationMessageSummaryModel.LastMessageText;

            // A null last message text is the initial state of the message summary - no published message summary
            // update should ever have a null or empty string for this value, so don't bother flushing the model when
            // the text is null or empty.
            if (string.IsNullOrEmpty(lastMessageText))
            {
                return null;
            }

            Logger.Verbose("Flushing conversation message summary delta for conversation '{0}'.", conversationMessageSummaryModel.ConversationId);

            // Flush.
            deltaNotFlushed = false;

            return new Protocol.Model.Conversation.ConversationMessageSummaryUpdate(lastMessageText,
                conversationMessageSummaryModel.LastMessageSenderId,
                conversationMessageSummaryModel.LastMessageTimestamp.ToUnixTimeMilliseconds(),
                conversationMessageSummaryModel.LastMessageSenderAlias
            );
        }

        /// <inheritdoc />
        public void Revert()
        {
            Logger.Verbose("Reverting conversation message summary for conversation '{0}'.", conversationMessageSummaryModel.ConversationId);
            // Setting the flag back makes the next Flush rebuild the update from the model's
            // current values rather than from the values that failed to send.
            deltaNotFlushed = true;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("[Conversation Message Summary Delta: ID='{0}', Flushed='{1}']",
                conversationMessageSummaryModel.ConversationId, !deltaNotFlushed);
        }

        private void OnPropertiesChanged(object sender, EventArgs eventArgs)
        {
            Logger.Verbose("Handling conversation message summary change by resetting flush state and raising conversation message summary delta changed.");

            // Flush is now required.
            deltaNotFlushed = true;

            // ConversationId is the delta key; the payload is null because listeners re-read the
            // state through Flush.
            EventUtilities.SafeRaise(this, ref DeltaChanged,
                new DeltaChangedEventArgs<object>(conversationMessageSummaryModel.ConversationId, null));
        }
    }
}
