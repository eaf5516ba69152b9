/*
 * Keeps one participants delta for each multiparty chat in an underlying model collection, held by
 * chat id in the base class's ModelsById, and republishes each delta's DeltaChanged as the
 * collection's own event. CreateModel builds a delta through the injected factory and subscribes
 * to it, and CleanUpModel removes that subscription and disposes the delta. Revert either walks
 * every held delta or passes a participants update to the single delta for one chat id, skipping
 * ids that have no delta.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    using System;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

    /// <summary>
    /// Holds one delta per multiparty chat model and forwards each delta's DeltaChanged as its own.
    /// </summary>
    internal class MultipartyChatParticipantsCollection : AbstractModelDependentCollection<IMultipartyChatParticipantsDelta, IMultipartyChatParticipantsModel>, IMultipartyChatParticipantsDeltaCollection
    {
        #region Data

        /// <summary>
        /// Used only in CreateModel to build each per-chat delta; assigned once in the constructor.
        /// </summary>
        private readonly IMultipartyChatParticipantsDeltaFactory multipartyChatParticipantsDeltaFactory;

        #endregion

        #region Construction
        public MultipartyChatParticipantsCollection(
            IModelCollection<IMultipartyChatParticipantsModel> modelCollection,
            IMultipartyChatParticipantsDeltaFactory multipartyChatParticipantsDeltaFactory,
            string modelDescription)
            : base(modelCollection, modelDescription, "IMultipartyChatParticipantsDeltaCollection")
        {
            // These null checks run only after the base constructor has already received the same
            // collection and description.
            AssertionHelper.NotNull(modelCollection, "modelCollection");
            AssertionHelper.NotNull(multipartyChatParticipantsDeltaFactory, "multipartyChatParticipantsDeltaFactory");
            AssertionHelper.NotNull(modelDescription, "modelDescription");

            this.multipartyChatParticipantsDeltaFactory = multipartyChatParticipantsDeltaFactory;
        }
        #endregion

        #region IMultipartyChatParticipantsCollection Implementation

        /// <summary>
        /// Raised from OnDeltaChanged, carrying the arguments of whichever contained delta changed;
        /// it has no other source in this class.
        /// </summary>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Reverts every contained delta to a full snapshot of its current participants; no
        /// DeltaChanged is raised from here.
        /// </summary>
        public void Revert()
        {
            Logger.Verbose(
                "Reverting the multiparty chat participants collection delta by reverting '{0}' individual deltas.",
                this.ModelsById.Count);

            // The values are the deltas, one per chat id, and each gets one parameterless Revert;
            // with no chats held, this only logs a count of zero.
            foreach (IMultipartyChatParticipantsDelta multipartyChatParticipantsDelta in this.ModelsById.Values)
            {
                multipartyChatParticipantsDelta.Revert();
            }
        }

        /// <summary>
        /// Needs a non-empty chat id and a non-null update, and hands the update unchanged to that
        /// chat's delta.
        /// </summary>
        public void Revert(string multipartyChatId, MultipartyChatParticipantsUpdate multipartyChatParticipantsUpdate)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(multipartyChatParticipantsUpdate, "multipartyChatParticipantsUpdate");

            // Reverts for a chat with no delta in the collection are ignored, not treated as
            // errors.
            if (!this.HasModel(multipartyChatId))
            {
                Logger.Verbose(
                    "Ignoring request to reverting the multiparty chat participants collection delta for conversation '{0}' as the model already exist in the collection.",
                    multipartyChatId);
                return;
            }

            Logger.Verbose(
                "Reverting the multiparty chat participants collection delta for conversation '{0}'.",
                multipartyChatId);
            // The per-delta Revert raises DeltaChanged, which reaches listeners of this collection
            // through OnDeltaChanged.
            this.GetModel(multipartyChatId).Revert(multipartyChatParticipantsUpdate);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Unsubscribes before disposing so the removed delta cannot raise events through this
        /// collection.
        /// </summary>
        protected override void CleanUpModel(IMultipartyChatParticipantsDelta model)
        {
            AssertionHelper.NotNull(model, "model");

            // Unsubscribing first means that anything the delta raises while disposing does not
            // reach listeners of this collection.
            model.DeltaChanged -= this.OnDeltaChanged;
            model.Dispose();
        }

        /// <summary>
        /// Each delta wraps only its own underlying model; modelId is checked but never passed to
        /// the factory.
        /// </summary>
        protected override IMultipartyChatParticipantsDelta CreateModel(
            string modelId,
            IMultipartyChatParticipantsModel underlyingModel)
        {
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            // The factory gets nothing but the underlying model, so any per-chat state lives in
            // the delta it returns.
            IMultipartyChatParticipantsDelta multipartyChatParticipantsDelta = this.multipartyChatParticipantsDeltaFactory.CreateMultipartyChatParticipantsDelta(
                underlyingModel);
            // Subscription is paired with the removal in CleanUpModel.
            multipartyChatParticipantsDelta.DeltaChanged += this.OnDeltaChanged;

            return multipartyChatParticipantsDelta;
        }

        #endregion
        #region Observers

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // Passes this collection as the source and the event field by reference, so listeners
            // see the collection rather than the individual delta, together with the original
            // arguments.
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, deltaChangedEventArgs);
        }

        #endregion
    }
}
