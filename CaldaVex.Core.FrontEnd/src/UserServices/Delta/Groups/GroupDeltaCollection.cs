using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Collection of <see cref="IGroupDelta"/> objects, one per <see cref="IGroupModel"/>.
    /// </summary>
    internal sealed class GroupDeltaCollection : AbstractModelDependentCollection<IGroupDelta, IGroupModel>, IGroupDeltaCollection
    {
        /// <summary>
        /// Factory for <see cref="IGroupDelta"/>s.
        /// </summary>
        private readonly IGroupDeltaFactory groupDeltaFactory;

        /// <summary>
        /// Event indicating that the contents of the delta have changed.
        /// </summary>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Constructs the group delta collection.
        /// </summary>
        /// <param name="modelCollection">Model collection on which this delta collection depends. Non-<c>null</c>.</param>
        /// <param name="groupDeltaFactory">Factory for group deltas. Non-<c>null</c>.</param>
        /// <param name="modelDescription">The description of the models. Non-<c>null</c>.</param>
        public GroupDeltaCollection(IModelCollection<IGroupModel> modelCollection, IGroupDeltaFactory groupDeltaFactory, string modelDescription)
            : base(modelCollection, modelDescription, "GroupDeltaCollection")
        {
            // The base class is handed the model collection and creates or cleans up one delta per
            // group model through the overrides below.
            AssertionHelper.NotNull(groupDeltaFactory, "groupDeltaFactory");

            this.groupDeltaFactory = groupDeltaFactory;
        }

        /// <summary>
        /// Reverts the delta and all of its contents.
        /// </summary>
        public void Revert()
        {
            // Each group delta runs its own full revert; none of those reverts raises
            // DeltaChanged, so this method raises nothing either.
            foreach (IGroupDelta groupDelta in ModelsById.Values)
            {
                groupDelta.Revert();
            }
        }

        /// <summary>
        /// Creates a new <see cref="IGroupDelta"/> for the given group model.
        /// </summary>
        /// <param name="modelId">ID of the group model. Non-<c>null</c> and non-empty.</param>
        /// <param name="underlyingModel">Model of the group. Non-<c>null</c>.</param>
        /// <returns>Group delta, non-<c>null</c>.</returns>
        protected override IGroupDelta CreateModel(string modelId, IGroupModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            // Subscribing here and unsubscribing in CleanUpModel keeps the collection from holding
            // on to removed deltas through their event.
            IGroupDelta groupDelta = groupDeltaFactory.CreateGroupDelta(underlyingModel);
            groupDelta.DeltaChanged += OnDeltaChanged;

            return groupDelta;
        }

        /// <summary>
        /// Cleans up the given <see cref="IGroupDelta"/>.
        /// </summary>
        /// <param name="model">Group delta. Non-<c>null</c>.</param>
        protected override void CleanUpModel(IGroupDelta model)
        {
            AssertionHelper.NotNull(model, "model");

            // Unsubscribe before Dispose so that no event from this delta reaches the collection
            // once removal has started.
            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        /// <summary>
        /// Invoked to handle the event of the delta for a specific <see cref="IGroupModel"/> changing.
        /// </summary>
        /// <param name="sender">Source of the event. Non-<c>null</c>.</param>
        /// <param name="deltaChangedEventArgs">Provides information about the change to the delta. Non-<c>null</c>.</param>
        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            // The per-group event args, which carry the group ID, are passed through unchanged so
            // listeners can tell which group changed.
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
