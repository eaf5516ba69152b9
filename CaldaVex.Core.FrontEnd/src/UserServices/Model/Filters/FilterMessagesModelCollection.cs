using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    /// <summary>
    ///     Provides a collection for <see cref="IFilterMessagesModel" /> instances.
    /// </summary>
    internal sealed class FilterMessagesModelCollection : AbstractModelDependentCollection<IFilterMessagesModel, IFilterSettingsModel>
    {
        /// <summary>
        ///     The conversation MessageItems model collection.
        /// </summary>
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;
        /// <summary>
        /// The per-filter history size limit, passed unchanged to every model this collection
        /// creates.
        /// </summary>
        private readonly int maxMessageCount;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FilterMessagesModelCollection" /> class.
        /// </summary>
        /// <param name="filterSettingsModelCollection"> The filter settings model collection. </param>
        /// <param name="conversationMessagesModelCollection"> The conversation MessageItems model collection. </param>
        /// <param name="maxMessageCount"> The message recall count. </param>
        public FilterMessagesModelCollection(
            IFilterSettingsModelCollection filterSettingsModelCollection,
            IConversationMessagesModelCollection conversationMessagesModelCollection,
            int maxMessageCount)
            : base(filterSettingsModelCollection, "filter messages", "FilterMessagesModelCollection")
        {
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");

            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            this.maxMessageCount = maxMessageCount;
        }

        /// <summary>
        ///     Removes the specified model from the collection.
        /// </summary>
        /// <param name="model"> The model to remove. </param>
        protected override void CleanUpModel(IFilterMessagesModel model)
        {
            AssertionHelper.NotNull(model, "model");

            // Disposing detaches the model from the shared conversation collection and from the
            // matcher. Without this, the removed filter would keep receiving events.
            model.Dispose();
        }

        /// <summary>
        ///     Creates a model with the specified id.
        /// </summary>
        /// <param name="modelId"> The model id. </param>
        /// <param name="underlyingModel"> The underlying model. </param>
        /// <returns> </returns>
        protected override IFilterMessagesModel CreateModel(string modelId, IFilterSettingsModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            // Every filter model shares the same conversation collection, and takes its matcher
            // from its own settings model.
            return new FilterMessagesModel(
                modelId,
                conversationMessagesModelCollection,
                underlyingModel.MessageMatcher,
                maxMessageCount);
        }
    }
}
