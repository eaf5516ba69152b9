using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// This is the default implementation of <see cref="IHashtagDeltaCollection" />.
    /// </summary>
    internal sealed class HashtagDeltaCollection : AbstractModelDependentCollection<IHashtagDelta, IHashtagModel>, IHashtagDeltaCollection
    {
        // The factory that deals with instantiating hashtag deltas.
        private readonly IHashtagDeltaFactory hashtagDeltaFactory;

        /// <summary>
        /// This is the main constructor for a <see cref="HashtagDeltaCollection" />.
        /// </summary>
        /// <param name="hashtagsModel">
        /// The underlying <see cref="IModelCollection{IHashtagModel}" /> for the hashtags of all conversations that we hold a
        /// specific hashtag delta for.
        /// </param>
        /// <param name="hashtagDeltaFactory">The factory that we use for instantiating new hashtag deltas.</param>
        public HashtagDeltaCollection(IModelCollection<IHashtagModel> hashtagsModel, IHashtagDeltaFactory hashtagDeltaFactory)
            : base(hashtagsModel, "hashtag delta", "HashtagDeltaCollection")
        {
            // Validate parameters.
            AssertionHelper.NotNull(hashtagsModel, nameof(hashtagsModel));
            // The factory is required because every delta this collection creates comes from it.
            AssertionHelper.NotNull(hashtagDeltaFactory, nameof(hashtagDeltaFactory));

            // Keep references.
            this.hashtagDeltaFactory = hashtagDeltaFactory;
        }

        /// <see cref="IRevertableDeltaCollection{TModel,TDeltaId}.DeltaChanged" />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <see cref="IRevertableDeltaCollection{TModel,TDeltaId}.Revert" />
        public void Revert()
        {
            // Each conversation's delta is reset to its model's full current state, not to the
            // last flushed update.
            Logger.Verbose("Reverting entire hashtag delta by reverting '{0}' individual deltas.", ModelsById.Count);

            // Revert all individual hashtag deltas.
            foreach (var hashtagDelta in ModelsById.Values)
            {
                // Each individual revert only rebuilds pending state and raises no DeltaChanged,
                // so listeners are not told about it here.
                hashtagDelta.Revert();
            }
        }

        /// <see cref="AbstractModelDependentCollection{TModel,TUnderlyingModel}.CreateModel" />
        protected override IHashtagDelta CreateModel(string modelId, IHashtagModel underlyingModel)
        {
            // Validate parameters.
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            // The delta subscribes to the model in its own constructor, so it starts capturing
            // changes from this point.
            var hashtagDelta = hashtagDeltaFactory.CreateHashtagDelta(underlyingModel);

            // Forwarding each delta's event lets one subscription on this collection cover every
            // conversation.
            hashtagDelta.DeltaChanged += OnDeltaChanged;

            return hashtagDelta;
        }

        /// <see cref="AbstractModelDependentCollection{TModel,TUnderlyingModel}.CleanUpModel" />
        protected override void CleanUpModel(IHashtagDelta model)
        {
            // Validate the parameter.
            AssertionHelper.NotNull(model, nameof(model));

            // Unsubscribing before Dispose stops a disposed delta from still raising events
            // through this collection.
            model.DeltaChanged -= OnDeltaChanged;

            // Clean up delta.
            model.Dispose();
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // The original event arguments are passed on so listeners still see which conversation
            // changed.
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
