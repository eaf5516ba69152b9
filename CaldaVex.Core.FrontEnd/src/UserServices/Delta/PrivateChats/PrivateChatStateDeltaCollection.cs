/*
 * Keeps one PrivateChatStateDelta for each private chat state model of the given model collection
 * and re-raises every DeltaChanged from those deltas as its own event, with the same arguments.
 * CreateModel builds a delta and subscribes to it, and CleanUpModel unsubscribes and disposes it.
 * Revert rolls back the flush state of each delta held in ModelsById.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats
{
    /// <summary>
    ///     Encapsulates private chat state delta collections.
    /// </summary>
    internal sealed class PrivateChatStateDeltaCollection : AbstractModelDependentCollection<IPrivateChatStateDelta,
        IPrivateChatStateModel>, IPrivateChatStateDeltaCollection
    {
        public PrivateChatStateDeltaCollection(IModelCollection<IPrivateChatStateModel> privateChatStateModelCollection)
            : base(privateChatStateModelCollection, "private chat state", "PrivateChatStateModelCollection")
        {
        }


        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Revert()
        {
            Logger.Verbose("Reverting entire private chat state delta by reverting '{0}' individual deltas.",
                ModelsById.Count);

            // Revert on these deltas raises no DeltaChanged, so this loop triggers no events from
            // this collection.
            foreach (IPrivateChatStateDelta privateChatStateDelta in ModelsById.Values)
            {
                privateChatStateDelta.Revert();
            }
        }


        protected override IPrivateChatStateDelta CreateModel(string modelId,
            IPrivateChatStateModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            var privateChatStateDelta = new PrivateChatStateDelta(underlyingModel);
            // Subscribed here and removed in CleanUpModel, where Dispose also detaches the delta
            // from its model.
            privateChatStateDelta.DeltaChanged += OnDeltaChanged;

            return privateChatStateDelta;
        }


        protected override void CleanUpModel(IPrivateChatStateDelta model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }


        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // The inner delta's arguments are passed on unchanged, so listeners still get the chat
            // id of the delta that changed.
            this.SafeRaise(ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
