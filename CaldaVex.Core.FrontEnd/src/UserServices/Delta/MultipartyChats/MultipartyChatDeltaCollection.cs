using System;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Implementation of <see cref="IMultipartyChatDeltaCollection" />.
    /// </summary>
    internal sealed class MultipartyChatDeltaCollection : AbstractModelDependentCollection<IMultipartyChatDelta, IMultipartyChatModel>, IMultipartyChatDeltaCollection
    {
        private readonly IMultipartyChatDeltaFactory multipartyChatDeltaFactory;
        
        #region Construction
        /// <summary>
        /// Builds a multiparty chat delta collection from the specified multiparty chat model collection.
        /// </summary>
        /// <param name="modelCollection">The collection of underlying multiparty chat models for which this multiparty chat delta collection represents the delta.</param>
        /// <param name="modelDescription">The description of the model for which the collection of deltas represents the deltas.</param>
        /// <param name="multipartyChatDeltaFactory">The multiparty chat delta factory to use to build deltas from underlying multiparty chat models.</param>
        public MultipartyChatDeltaCollection(IModelCollection<IMultipartyChatModel> modelCollection, string modelDescription, IMultipartyChatDeltaFactory multipartyChatDeltaFactory)
            :base (modelCollection, modelDescription, "MultipartyChatDeltaCollection")
        {
            AssertionHelper.NotNull(multipartyChatDeltaFactory, "multipartyChatDeltaFactory");
            this.multipartyChatDeltaFactory = multipartyChatDeltaFactory;
        }
        #endregion
        #region Implementation of the IDeltaCollection

        /// <see cref="IRevertableDeltaCollection{TModel,TDelta}.Revert"/>
        public void Revert()
        {
            // Reverts every chat delta at once; each reverted delta raises no event of its own.
            foreach (var multipartyChatDelta in ModelsById.Values)
            {
                multipartyChatDelta.Revert();
            }
        }

        /// <see cref="IRevertableDeltaCollection{TModel,TDelta}.DeltaChanged"/>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;
        #endregion
        #region Overrides of the Model Dependency Collection
        
        /// <see cref="AbstractModelDependentCollection{TDependentModel,TModel}.CleanUpModel"/>
        protected override void CleanUpModel(IMultipartyChatDelta model)
        {
            AssertionHelper.NotNull(model, "model");
            // Unhooked before Dispose so a disposed delta can no longer raise events through this
            // collection.
            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        /// <see cref="AbstractModelDependentCollection{TDependentModel,TModel}.CreateModel"/>
        protected override IMultipartyChatDelta CreateModel(string modelId, IMultipartyChatModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");
            var chatDelta = multipartyChatDeltaFactory.CreateMultipartyChatDelta(underlyingModel);
            // Each delta's changes are forwarded through this collection's event, and CleanUpModel
            // removes the handler.
            chatDelta.DeltaChanged += OnDeltaChanged;
            
            return chatDelta;
        }
        #endregion

        /// <summary>
        /// Handles notification of a delta in a multiparty chat descendent by raising the delta changed event encapsulating the notification.
        /// </summary>
        /// <param name="sender">The sender of the event. This is a delta of one of the multiparty chat instances.</param>
        /// <param name="deltaChangedEventArgs">The event arguments which indicate that a delta has changed.</param>
        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // The original sender is replaced by this collection, but the event arguments still
            // carry the chat id.
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
