namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Keeps one unread count model per filter, following the filter messages models; new unread
    /// messages of a filter are reported as matching that filter.
    /// </summary>
    internal sealed class FilterUnreadCountModelCollection : AbstractModelDependentCollection<IUnreadCountModel, IFilterMessagesModel>
    {
        private static readonly IMessageSelector<FilteredItem> MessageSelector = new FilterMessageSelector();

        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterUnreadCountModelCollection"/> class.
        /// </summary>
        /// <param name="filterMessagesModelCollection">The filter messages models.</param>
        /// <param name="sessionStateModel">The state of the session.</param>
        public FilterUnreadCountModelCollection(IModelCollection<IFilterMessagesModel> filterMessagesModelCollection, ISessionStateModel sessionStateModel)
            : base(filterMessagesModelCollection, "filter unread counts", "FilterUnreadCountModelCollection")
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));

            this.sessionStateModel = sessionStateModel;
        }

        /// <inheritdoc />
        protected override IUnreadCountModel CreateModel(string modelId, IFilterMessagesModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            return new UnreadCountModel<FilteredItem, FilterMessagesModelState>(underlyingModel, MessageSelector, this.sessionStateModel, messages => modelId.ToEnumerable());
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IUnreadCountModel model)
        {
            model.Dispose();
        }
    }
}
