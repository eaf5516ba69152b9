using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Filters
{
    /// <summary>
    /// This is the default implementation of <see cref="IFilterMessagesDelta" />.
    /// </summary>
    internal sealed class FilterMessagesDelta : IFilterMessagesDelta
    {
        // The model that this delta is based off.
        private readonly IFilterMessagesModel filterMessagesModel;

        // The underlying settings model that is used to determine whether a message is relevant to this delta - i.e. whether we need to listen to it.
        private readonly IFilterSettingsModel filterSettingsModel;

        // The collection of conversation message deltas for each conversation, which holds modified deltas to conversation messages.
        private readonly IConversationMessagesDeltaCollection<object> conversationMessagesDeltaCollection;

        /// <summary>
        /// This is the main constructor for a <see cref="FilterMessagesDelta" />.
        /// </summary>
        /// <param name="filterMessagesModel">The filter messages model which this delta is based off.</param>
        /// <param name="filterSettingsModel">The filter settings for this filter.</param>
        /// <param name="conversationMessagesDeltaCollection">The underlying conversation messages deltas for all conversations.</param>
        public FilterMessagesDelta(IFilterMessagesModel filterMessagesModel, IFilterSettingsModel filterSettingsModel, IConversationMessagesDeltaCollection<object> conversationMessagesDeltaCollection)
        {
            // Validate parameters.
            AssertionHelper.NotNull(filterMessagesModel, nameof(filterMessagesModel));
            // The settings decide which conversation message changes concern this filter, so they
            // cannot be missing.
            AssertionHelper.NotNull(filterSettingsModel, nameof(filterSettingsModel));
            // Flush reads pending changes from this collection, so it is needed before any flush.
            AssertionHelper.NotNull(conversationMessagesDeltaCollection, nameof(conversationMessagesDeltaCollection));

            // Keep references.
            this.filterMessagesModel = filterMessagesModel;
            this.filterSettingsModel = filterSettingsModel;
            // All three references are stored before the subscriptions below, so no handler can
            // see an unset field.
            this.conversationMessagesDeltaCollection = conversationMessagesDeltaCollection;

            // Listen for updates to the conversations' message deltas.
            this.conversationMessagesDeltaCollection.DeltaChanged += OnMessagesDeltaChanged;

            // Listen to changes in state and message updates of the filter messages model.
            this.filterMessagesModel.StateChanged += OnStateChanged;
            // AfterMessagesChanged is used so the filter's own messages are already updated when
            // the handler checks them.
            this.filterMessagesModel.AfterMessagesChanged += OnAfterMessagesChanged;
        }

        /// <see cref="IRevertableDelta{TDeltaId}.DeltaChanged" />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <see cref="IFilterMessagesDelta.Dispose" />
        public void Dispose()
        {
            // Each subscription from the constructor is undone so the models and collection stop
            // holding this delta.
            filterMessagesModel.AfterMessagesChanged -= OnAfterMessagesChanged;
            filterMessagesModel.StateChanged -= OnStateChanged;
            conversationMessagesDeltaCollection.DeltaChanged -= OnMessagesDeltaChanged;
        }

        /// <see cref="IFilterMessagesDelta.Flush" />
        public IEnumerable<FilteredItem> Flush()
        {
            // If the filter messages model is not in the loaded state, then there are no updates to report.
            var modelState = filterMessagesModel.State;
            // No items are reported and no conversation delta is flushed while not loaded, so
            // their pending changes stay in place.
            if (filterMessagesModel.State != FilterMessagesModelState.Loaded)
            {
                Logger.Verbose("Flushing empty items for messages delta flush for filter '{0}' as the filter state is '{1}'.", filterMessagesModel.Id, modelState);
                return Enumerable.Empty<FilteredItem>();
            }

            // Get all filtered messages.
            var filteredMessagesHistory = filterMessagesModel.GetMessages();

            // Flushing a conversation delta consumes its pending change for that message, so the
            // same item is not reported twice.
            var filteredMessages = filteredMessagesHistory.Where(filteredItem =>
                                                                 {
                                                                     // Get the delta of the message delta collection.
                                                                     var conversationDelta = conversationMessagesDeltaCollection.GetModel(filteredItem.ConversationId);

                                                                     // Flush the delta with the message that corresponds to this message.
                                                                     var flushedUnderlyingMessages = conversationDelta.Flush(filteredItem.ConversationMessageItem.ToEnumerable());

                                                                     // If the flush of the underlying message returned the message that belongs to this filter message,
                                                                     // then we should consider this filter message as an update for this filter.
                                                                     return flushedUnderlyingMessages.Any();
                                                                 })
                .ToList();

            // History size is counted by enumerating the messages a second time.
            Logger.Verbose("Flushing message delta of filter '{0}' by returning '{1}' items from total history of size '{2}'.", filterMessagesModel.Id, filteredMessages.Count, filteredMessagesHistory.Count());

            // The list is already materialized, so flushing happened here and not when the caller
            // enumerates it.
            return filteredMessages;
        }

        /// <summary>
        /// Conversation message deltas report a delta id that is matched against this filter's
        /// settings.
        /// </summary>
        private void OnMessagesDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // If the filter collection is in a loaded state, then we listen to changed in the message delta.
            // Additionally, notice how we only respond when the message is relevant to our own filter settings.
            if (filterMessagesModel.State == FilterMessagesModelState.Loaded && filterSettingsModel.MessageMatcher.IsMatch(deltaChangedEventArgs.DeltaId))
            {
                // Only the filter id is passed on; Flush works out later which items actually
                // changed.
                EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(filterMessagesModel.Id, null));
            }
        }

        /// <summary>
        /// Only live incoming messages raise a change here; history loads and sent messages are
        /// left to the message delta events.
        /// </summary>
        private void OnAfterMessagesChanged(object sender, MessagesChangedEventArgs<FilteredItem> messagesChangedEventArgs)
        {
            // If there's been a history or messages-sent update, we handle things separately because we then get delta change notificaitons from the
            // underlying messages.
            // The cases we consider here are therefore new messages being filtered as they come in. This means that we can just take the added messages
            // and pretend that they are a delta update to us.
            if (messagesChangedEventArgs.ChangeReason != MessagesChangeReason.HistoryLoaded && messagesChangedEventArgs.ChangeReason != MessagesChangeReason.MoreHistoryLoaded && messagesChangedEventArgs.ChangeReason != MessagesChangeReason.MessagesSent &&
                messagesChangedEventArgs.MessagesAdded.Any())
            {
                // One notification covers all added messages; the items themselves are collected
                // on flush.
                EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(filterMessagesModel.Id, null));
            }
        }

        /// <summary>
        /// Becoming loaded with messages already present means there is state to send, so listeners
        /// are told to flush.
        /// </summary>
        private void OnStateChanged(object sender, MessagesModelStateChangedEventArgs<FilterMessagesModelState> messagesModelStateChangedEventArgs)
        {
            // If we got a state change to loaded, and there's at least one message, then our delta has changed.
            if (messagesModelStateChangedEventArgs.State == FilterMessagesModelState.Loaded && filterMessagesModel.GetMessages()
                    .Any())
            {
                // With no messages a change to loaded raises nothing, since a flush would return
                // no items.
                EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(filterMessagesModel.Id, null));
            }
        }
    }
}
