/*
 * Holds one participants delta per group participants model, created through the factory in
 * CreateModel and detached and disposed in CleanUpModel. Each delta's DeltaChanged is forwarded
 * unchanged through this collection's own event, and Revert calls Revert() on every delta held in
 * ModelsById.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
	internal sealed class GroupParticipantsDeltaCollection : AbstractModelDependentCollection<IGroupParticipantsDelta, IGroupParticipantsModel>, IGroupParticipantsDeltaCollection
	{
		private readonly IGroupParticipantsDeltaFactory groupParticipantsDeltaFactory;

		public GroupParticipantsDeltaCollection(IModelCollection<IGroupParticipantsModel> modelCollection, IGroupParticipantsDeltaFactory groupParticipantsDeltaFactory)
			: base(modelCollection, "group participants", nameof(GroupParticipantsDeltaCollection))
		{
			AssertionHelper.NotNull(groupParticipantsDeltaFactory, "groupParticipantsDeltaFactory");

			this.groupParticipantsDeltaFactory = groupParticipantsDeltaFactory;
		}

		public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

		public void Revert()
		{
			foreach (var groupParticipantsDelta in ModelsById.Values)
			{
				groupParticipantsDelta.Revert();
			}
		}

		protected override void CleanUpModel(IGroupParticipantsDelta model)
		{
			AssertionHelper.NotNull(model, "model");

			// Detaching before disposing stops a removed delta's events from being forwarded.
			model.DeltaChanged -= OnDeltaChanged;
			model.Dispose();
		}

		protected override IGroupParticipantsDelta CreateModel(string modelId, IGroupParticipantsModel underlyingModel)
		{
			AssertionHelper.NotNull(modelId, "modelId");
			AssertionHelper.NotNull(underlyingModel, "underlyingModel");

			var groupParticipantsDelta = groupParticipantsDeltaFactory.CreateGroupParticipantsDelta(underlyingModel);

			// Forwarding lets one subscriber on the collection hear every group's delta changes.
			groupParticipantsDelta.DeltaChanged += OnDeltaChanged;

			return groupParticipantsDelta;
		}

		private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
		{
			// The args pass through unchanged, so subscribers still receive the originating group
			// id.
			EventUtilities.SafeRaise(this, ref DeltaChanged, deltaChangedEventArgs);
		}
	}
}
