using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    /// <summary>
    /// Collection of IGroupParticipantsModel objects that has the ability to add/remove group-id-keyed models.
    /// </summary>
    internal sealed class GroupParticipantsModelCollection : AbstractModelCollection<IGroupParticipantsModel>, IGroupParticipantsModelCollection
    {
        /// <summary>
        /// Only used to create models in AddGroup; the collection never disposes the factory.
        /// </summary>
        private readonly IGroupParticipantsModelFactory /* can be modified */ groupParticipantsModelFactory; /* not disposed by collection */

        /// <summary>
        /// Construct a new instance using the given factory to create group participants models.
        /// </summary>
        public GroupParticipantsModelCollection(IGroupParticipantsModelFactory /* copied */ groupParticipantsModelFactory)
            : base("group participants", "GroupParticipantsModelCollection")
        {
            AssertionHelper.NotNull(groupParticipantsModelFactory, "groupParticipantsModelFactory");

            this.groupParticipantsModelFactory = groupParticipantsModelFactory;
        }

        /// <summary>
        /// Event signally that the user has been added to the group with the given group id.
        /// </summary>
        public event EventHandler<GroupParticipantAddedEventArgs> GroupParticipantAdded;

        /// <inheritdoc />
        public IGroupParticipantsModel /* new */ AddGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            DisposalFlag.AssertNotDisposed("Cannot add group participants model as this instance has been disposed.");

            // Duplicate group ids are rejected rather than replaced, so an existing model keeps
            // its participants and its event subscription.
            if (HasModel(groupId))
            {
                throw new InvalidModelStateException("Participants model for group '" + groupId + "' already exists.");
            }

            var participantsModel = groupParticipantsModelFactory.CreateParticipantsModel(groupId);
            AddModel(groupId, participantsModel);
            return participantsModel;
        }

        /// <inheritdoc />
        public IEnumerable<string> GetParticipants(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            DisposalFlag.AssertNotDisposed("Cannot get group participants as this instance has been disposed.");

            // An unknown group throws instead of returning an empty list, so callers must add the
            // group before querying it.
            if (!HasModel(groupId))
            {
                throw new InvalidModelStateException("Group participants model for group '" + groupId + "' does not exist.");
            }

            return GetModel(groupId).ParticipantIds;
        }

        /// <inheritdoc />
        public bool ParticipantExists(string groupId, string participantId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            DisposalFlag.AssertNotDisposed("Cannot determine group participation as this instance has been disposed.");

            if (!HasModel(groupId))
            {
                throw new InvalidModelStateException("Group participants model for group '" + groupId + "' does not exist.");
            }

            // Membership is checked by the group's own model; the participant id is passed through
            // without a null check here.
            return GetModel(groupId).ParticipantExists(participantId);
        }

        /// <inheritdoc />
        public void RemoveGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            DisposalFlag.AssertNotDisposed("Cannot remove group participants model as this instance has been disposed.");

            // No existence check here, unlike the query methods; behaviour for an unknown id is
            // left to the base collection.
            RemoveModel(groupId);
        }
        
        /// <inheritdoc />
        protected override void AddModel(string modelId, IGroupParticipantsModel model)
        {
            AssertionHelper.NotNull(modelId, "modelId");
            AssertionHelper.NotNull(model, "model");

            // Add the model to the base collection of models.
            base.AddModel(modelId, model);

            // Monitor the model for group participant added events.
            model.GroupParticipantAdded += OnGroupParticipantAdded;
        }

        
        /// <inheritdoc />
        protected override void CleanUpModel(IGroupParticipantsModel /* can be modified */ model)
        {
            AssertionHelper.NotNull(model, "model");

            // The base clean-up runs before unsubscribing and disposing, so the model is still
            // usable while the base does its part.
            base.CleanUpModel(model);

            // Need to unsubscribe from events.
            model.GroupParticipantAdded -= OnGroupParticipantAdded;

            // Participants models are IDisposable.
            model.Dispose();
        }
              
        /// <summary>
        /// Re-raises each group's join event from the collection, so listeners subscribe once
        /// instead of to every group model.
        /// </summary>
        private void OnGroupParticipantAdded(object sender, GroupParticipantAddedEventArgs groupParticipantAddedEventArgs)
        {
            // The collection itself is passed as sender, not the group model that raised the
            // original event.
            EventUtilities.SafeRaise(this, ref GroupParticipantAdded, groupParticipantAddedEventArgs);
        }
    }
}
