using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Filters
{
    /// <summary>
    /// This is the default implementation of <see cref="IFilterMessagesDeltaCollection" />.
    /// </summary>
    internal sealed class FilterMessagesDeltaCollection : AbstractModelDependentCollection<IFilterMessagesDelta, IFilterMessagesModel>, IFilterMessagesDeltaCollection
    {
        // This is the model collection of filter settings, necessary for determining which filter settings match which filter delta updates.
        private readonly IModelCollection<IFilterSettingsModel> filterSettingsModelCollection;

        // This is the collection of deltas holding modifications to the underlying conversation messages for each conversation.
        private readonly IConversationMessagesDeltaCollection<object> conversationMessagesDeltaCollection;

        /// <summary>
        /// This is the main constructor for a <see cref="FilterMessagesDeltaCollection" />.
        /// </summary>
        /// <param name="filterMessagesModelCollection">The underlying filter messages model collection.</param>
        /// <param name="filterSettingsModelCollection">The model collection for the filter settings.</param>
        /// <param name="conversationMessagesDeltaCollection">The deltas for the underlying conversation messages in each conversation.</param>
        public FilterMessagesDeltaCollection(IModelCollection<IFilterMessagesModel> filterMessagesModelCollection, IModelCollection<IFilterSettingsModel> filterSettingsModelCollection, IConversationMessagesDeltaCollection<object> conversationMessagesDeltaCollection)
            : base(filterMessagesModelCollection, "filter messages delta", nameof(FilterMessagesDeltaCollection))
        {
            // Validate parameters.
            AssertionHelper.NotNull(filterSettingsModelCollection, nameof(filterSettingsModelCollection));
            // Every created filter delta needs these collections, so missing ones are rejected
            // here rather than on first model creation.
            AssertionHelper.NotNull(conversationMessagesDeltaCollection, nameof(conversationMessagesDeltaCollection));

            // Keep references.
            this.filterSettingsModelCollection = filterSettingsModelCollection;
            // Shared by all filter deltas; each one flushes the per-conversation message deltas
            // held here.
            this.conversationMessagesDeltaCollection = conversationMessagesDeltaCollection;
        }

        /// <see cref="IDeltaCollection{TModel,TDeltaId}.DeltaChanged" />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <see cref="AbstractModelDependentCollection{TModel,TUnderlyingModel}.CreateModel" />
        protected override IFilterMessagesDelta CreateModel(string modelId, IFilterMessagesModel underlyingModel)
        {
            // Validate parameters.
            AssertionHelper.NotNull(modelId, nameof(modelId));
            // The settings are looked up with the model's own id, so filter settings and filter
            // messages must share ids.
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            // Get the filter settings that correspond with this filter delta.
            var filterSettings = filterSettingsModelCollection.GetModel(underlyingModel.Id);

            // Created directly rather than through a factory, unlike the hashtag deltas.
            var delta = new FilterMessagesDelta(underlyingModel, filterSettings, conversationMessagesDeltaCollection);

            // Relaying each filter delta's event lets listeners subscribe once for all filters.
            delta.DeltaChanged += OnDeltaChanged;

            // The new delta is already subscribed to the conversation message deltas and to its
            // model.
            return delta;
        }

        /// <see cref="AbstractModelDependentCollection{TModel,TUnderlyingModel}.CleanUpModel" />
        protected override void CleanUpModel(IFilterMessagesDelta model)
        {
            // Cleanup assumes a delta this collection created and subscribed to.
            AssertionHelper.NotNull(model, nameof(model));

            // Detach before Dispose so no forwarded events arrive once the delta is being torn
            // down.
            model.DeltaChanged -= OnDeltaChanged;

            // Clean up model.
            model.Dispose();
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // The forwarded arguments carry the filter id as the delta id.
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
