/*
 * Keeps one group alias delta per model in the base model collection, building each through the
 * factory in CreateModel and tearing it down in CleanUpModel. Each child's DeltaChanged is
 * re-raised from the collection with the same args, so listeners subscribe once for all aliases.
 * Revert asks every current child to revert itself.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    internal sealed class GroupAliasDeltaCollection
        : AbstractModelDependentCollection<IGroupAliasDelta, IGroupAliasModel>,
        IGroupAliasDeltaCollection
    {
        public GroupAliasDeltaCollection(IModelCollection<IGroupAliasModel> modelCollection,
            IGroupAliasDeltaFactory groupAliasDeltaFactory)
            : base(modelCollection, "group aliases delta", "GroupAliasDeltaCollection")
        {
            AssertionHelper.NotNull(groupAliasDeltaFactory, "groupAliasDeltaFactory");

            this.groupAliasDeltaFactory = groupAliasDeltaFactory;
        }

        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Unlike the composing-state collection, this Revert writes no log entry before looping.
        /// </summary>
        public void Revert()
        {
            foreach (var groupAliasDelta in ModelsById.Values)
            {
                groupAliasDelta.Revert();
            }
        }

        protected override void CleanUpModel(IGroupAliasDelta model)
        {
            AssertionHelper.NotNull(model, "model");

            // The handler is detached before Dispose so no late change from the discarded delta is
            // forwarded.
            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        protected override IGroupAliasDelta CreateModel(string modelId, IGroupAliasModel underlyingModel)
        {
            // Only null is rejected here, so an empty model id passes this check.
            AssertionHelper.NotNull(modelId, "modelId");
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            var groupAliasDelta = groupAliasDeltaFactory.CreateGroupAliasDelta(underlyingModel);
            // Subscribing before returning ensures changes on the new delta reach this
            // collection's listeners.
            groupAliasDelta.DeltaChanged += OnDeltaChanged;
            return groupAliasDelta;
        }

        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
        }

        private readonly IGroupAliasDeltaFactory groupAliasDeltaFactory;
    }
}
