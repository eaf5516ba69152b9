namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using System;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using Model;
    using Model.UnreadCounts;

    /// <summary>
    /// Keeps one unread count delta per unread count model in the model collection, and forwards
    /// each delta's DeltaChanged, with its reason, as this collection's own event.
    /// </summary>
    internal sealed class UnreadCountDeltaCollection
        : AbstractModelDependentCollection<IUnreadCountDelta, IUnreadCountModel>,
        IUnreadCountDeltaCollection<UnreadCountChangeReason>
    {
        private readonly IUnreadCountDeltaFactory unreadCountDeltaFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnreadCountDeltaCollection"/> class.
        /// </summary>
        /// <param name="modelCollection">The unread count models.</param>
        /// <param name="unreadCountDeltaFactory">Builds the delta of each model.</param>
        /// <param name="modelDescription">Describes the unread counts (conversation or filter), for logging.</param>
        public UnreadCountDeltaCollection(IModelCollection<IUnreadCountModel> modelCollection, IUnreadCountDeltaFactory unreadCountDeltaFactory, string modelDescription)
            : base(modelCollection, modelDescription + " unread counts delta", "UnreadCountDeltaCollection")
        {
            AssertionHelper.NotNull(unreadCountDeltaFactory, nameof(unreadCountDeltaFactory));

            this.unreadCountDeltaFactory = unreadCountDeltaFactory;
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<UnreadCountChangeReason>> DeltaChanged;

        /// <summary>
        /// Reverts every unread count delta held.
        /// </summary>
        public void Revert()
        {
            foreach (var unreadCountDelta in ModelsById.Values)
            {
                unreadCountDelta.Revert();
            }
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IUnreadCountDelta model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        /// <inheritdoc />
        protected override IUnreadCountDelta CreateModel(string modelId, IUnreadCountModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            var unreadCountDelta = unreadCountDeltaFactory.CreateUnreadCountDelta(modelId, underlyingModel);
            unreadCountDelta.DeltaChanged += OnDeltaChanged;
            return unreadCountDelta;
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<UnreadCountChangeReason> deltaChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
