/*
 * Base class for collections that mirror another model collection. Each model added there gets a
 * local model, built by the subclass's CreateModel from the source model, and each removal there
 * removes the local one. The subscription is made in the constructor and removed in DoDispose,
 * which the base Dispose calls before it cleans up the local models. ShouldCreateModel lets a
 * subclass skip chosen IDs.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal abstract class AbstractModelDependentCollection<TLocalModel, TDependencyModel> : AbstractModelCollection<TLocalModel>
    {
        private readonly IModelCollection<TDependencyModel> modelCollection;

        protected AbstractModelDependentCollection(
            IModelCollection<TDependencyModel> modelCollection,
            string modelDescription,
            string collectionDescription)
            : base(modelDescription, collectionDescription)
        {
            AssertionHelper.NotNull(modelCollection, nameof(modelCollection));
            AssertionHelper.NotNull(modelDescription, nameof(modelDescription));

            this.modelCollection = modelCollection;
            this.modelCollection.ModelAdded += OnModelAdded;
            this.modelCollection.ModelRemoved += OnModelRemoved;
        }

        protected abstract TLocalModel CreateModel(
            string modelId,
            TDependencyModel underlyingModel);

        protected override void DoDispose()
        {
            base.DoDispose();

            modelCollection.ModelAdded -= OnModelAdded;
            modelCollection.ModelRemoved -= OnModelRemoved;
        }

        protected virtual bool ShouldCreateModel(string modelId)
        {
            return true;
        }

        private void OnModelAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var modelId = modelChangedEventArgs.ModelId;

            // An ID that already has a local model only produces a warning, and the existing local
            // model is kept.
            if (ModelsById.ContainsKey(modelId))
            {
                Logger.Warn(
                    "The '{0}' model with ID '{1}' could not be added because the model already exists.",
                    ModelDescription,
                    modelId);

                return;
            }

            // Skipped IDs are never added. A later removal of that ID from the source collection
            // therefore only logs a warning.
            if (!ShouldCreateModel(modelId))
            {
                Logger.Verbose(
                    "Skipping adding model for {0} '{1}' as the creation of the model should be skipped.",
                    ModelDescription,
                    modelId);

                return;
            }

            Logger.Verbose(
                "Adding model for {0} '{1}' as the underlying model has been created.",
                ModelDescription,
                modelId);

            // The source model is read right away. When the source is an AbstractModelCollection,
            // ModelAdded is raised after the model is stored, so GetModel finds it.
            AddModel(
                modelId,
                CreateModel(modelId, modelCollection.GetModel(modelId)));
        }

        private void OnModelRemoved(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var modelId = modelChangedEventArgs.ModelId;

            // Only the local collection is consulted here. When the source is an
            // AbstractModelCollection, ModelRemoved is raised after its entry is already gone.
            if (HasModel(modelId))
            {
                Logger.Verbose(
                    "Removing {0} model '{1}' as the underlying model has been removed.",
                    ModelDescription,
                    modelId);

                RemoveModel(modelId);
            }
            else
            {
                Logger.Warn(
                    "The {0} model for conversation '{1}' could not be removed as no model exists.",
                    ModelDescription,
                    modelId);
            }
        }
    }
}
