/*
 * Base class for collections of models keyed by string ID, with IDs compared ignoring case, that
 * announce additions and removals through ModelAdded and ModelRemoved. Subclasses add and remove
 * models through the protected methods. CleanUpModel runs when a model is removed, and again for
 * every remaining model at disposal, after the DoDispose hook.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal abstract class AbstractModelCollection<TModel> : IModelCollection<TModel>
    {
        protected AbstractModelCollection(string modelDescription, string collectionDescription)
        {
            AssertionHelper.NotNull(modelDescription, nameof(modelDescription));

            ModelDescription = modelDescription;

            // Keys ignore case, so 'Abc' and 'abc' name the same model.
            ModelsById = new Dictionary<string, TModel>(StringComparer.OrdinalIgnoreCase);

            DisposalFlag = new DisposalFlag(collectionDescription);
        }

        public event EventHandler<ModelChangedEventArgs> ModelAdded;

        public event EventHandler<ModelChangedEventArgs> ModelRemoved;

        public IEnumerable<string> ModelIds => ModelsById.Keys;

        protected DisposalFlag DisposalFlag { get; }

        protected string ModelDescription { get; }

        protected IDictionary<string, TModel> ModelsById { get; }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        public TModel GetModel(string modelId)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));

            // A missing ID throws InvalidModelStateException rather than returning a default
            // value. Call HasModel first when the model may be absent.
            if (ModelsById.ContainsKey(modelId))
            {
                return ModelsById[modelId];
            }

            throw new InvalidModelStateException(
                "Cannot get " + ModelDescription + " model with ID '" + modelId + "' as the model does not exist.");
        }

        public bool HasModel(string modelId)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));

            return ModelsById.ContainsKey(modelId);
        }

        protected virtual void AddModel(string modelId, TModel model)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));

            // The indexer replaces any model already stored under this ID, and ModelAdded is
            // raised in either case.
            ModelsById[modelId] = model;

            ModelAdded.SafeRaise(this, new ModelChangedEventArgs(modelId));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Only the first disposal gets past the flag. Later calls return at once.
            if (!DisposalFlag.TrySet())
            {
                return;
            }

            DoDispose();
            
            // Models dropped at disposal are cleaned up, but no ModelRemoved event is raised for
            // them.
            foreach (var model in ModelsById.Values)
            {
                CleanUpModel(model);
            }

            ModelsById.Clear();
        }

        protected virtual void DoDispose()
        {
        }

        protected virtual void CleanUpModel(TModel model)
        {
        }

        protected void RemoveModel(string modelId)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));

            // Removing an unknown ID does nothing.
            if (!ModelsById.ContainsKey(modelId))
            {
                return;
            }

            var deleteedModel = ModelsById[modelId];

            // The model is cleaned up while it is still stored. ModelRemoved is raised only after
            // the entry is gone, so handlers see HasModel return false for it.
            CleanUpModel(deleteedModel);

            ModelsById.Remove(modelId);

            ModelRemoved.SafeRaise(this, new ModelChangedEventArgs(modelId));
        }
    }
}
