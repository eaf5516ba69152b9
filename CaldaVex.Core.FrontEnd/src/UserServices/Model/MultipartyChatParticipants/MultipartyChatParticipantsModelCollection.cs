using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    /// <summary>
    /// Collection for multiparty chat participants models. 
    /// Responsible for managing where multiparty chat participants should be added and removed.
    /// </summary>
    internal sealed class MultipartyChatParticipantsModelCollection : AbstractModelCollection<IMultipartyChatParticipantsModel>, IMultipartyChatParticipantsModelCollection
    {
        /// <summary>
        /// Multiparty chat participants model factory.
        /// </summary>
        private readonly IMultipartyChatParticipantsModelFactory multipartyChatParticipantsModelFactory;

        /// <summary>
        /// Cretes a new instance of <see cref="MultipartyChatParticipantsModelCollection"/>. 
        /// </summary>
        /// <param name="multipartyChatParticipantsModelFactory">The multiparty chat participants model factory.</param>
        public MultipartyChatParticipantsModelCollection(IMultipartyChatParticipantsModelFactory multipartyChatParticipantsModelFactory) : base("multiparty chat participants model", "MultipartyChatParticipantsModelCollection")
        {
            AssertionHelper.NotNull(multipartyChatParticipantsModelFactory, "multipartyChatParticipantsModelFactory");

            this.multipartyChatParticipantsModelFactory = multipartyChatParticipantsModelFactory;
        }

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.AddMultipartyChat"/> for more information.
        /// </summary>
        public void AddMultipartyChat(string multipartyChatId, string connectorMultipartyChatId)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "connectorMultipartyChatId");
            DisposalFlag.AssertNotDisposed("Cannot add multiparty chat participants model as this instance has been disposed.");

            // Adding twice is rejected rather than replacing, so a live participants model is
            // never orphaned without being disposed through CleanUpModel.
            if (HasModel(multipartyChatId))
            {
                throw new InvalidModelStateException("Participant list for multiparty chat '" + multipartyChatId + "' already exists in the multiparty chat participants model.");
            }

            // add the participant list
            IMultipartyChatParticipantsModel multipartyChatParticipantsModel = multipartyChatParticipantsModelFactory.CreateMultipartyChatParticipantsModel(multipartyChatId, connectorMultipartyChatId);
            // The collection key is the multiparty chat id; the connector id is only passed
            // through to the model.
            AddModel(multipartyChatId, multipartyChatParticipantsModel);
        }

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.IsInMultipartyChat"/> for more information.
        /// </summary>
        public bool IsInMultipartyChat(string multipartyChatId, string participantId)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");
            DisposalFlag.AssertNotDisposed("Cannot determine multiparty participant existence as this instance has been disposed.");

            // An unknown chat is an error rather than "not a participant", so callers must add the
            // chat before asking about its members.
            if (HasModel(multipartyChatId))
            {
                return GetModel(multipartyChatId).IsInMultipartyChat(participantId);
            }

            // Reached only when no participant list was ever added for this chat or it has already
            // been removed.
            throw new InvalidModelStateException("Multiparty chat participants for multiparty chat '" + multipartyChatId + "' does not exist in the multiparty chat participants model.");
        }

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.RemoveMultipartyChat"/> for more information.
        /// </summary>
        public void RemoveMultipartyChat(string multipartyChatId)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            // Removal goes through the base collection, which calls CleanUpModel, so the removed
            // model is disposed there.
            DisposalFlag.AssertNotDisposed("Cannot remove multiparty chat as this instance has been disposed.");

            // remove the participant list
            RemoveModel(multipartyChatId);
        }

        /// <summary>
        /// See <see cref="IMultipartyChatParticipantsModelCollection.InviteMultipartyChatUsers"/> for more information.
        /// </summary>
        public void InviteMultipartyChatUsers(string multipartyChatId, IEnumerable<string> userIds)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(userIds, "userIds");
            DisposalFlag.AssertNotDisposed("Cannot invite multiparty chat users as this instance has been disposed.");

            // Unlike IsInMultipartyChat, there is no HasModel check here; whatever GetModel does
            // for an unknown id decides the outcome.
            GetModel(multipartyChatId).InviteUsers(userIds);
        }

        /// <summary>
        /// Cleans up the model.
        /// </summary>
        /// <param name="model">The model to clean up.</param>
        protected override void CleanUpModel(IMultipartyChatParticipantsModel model)
        {
            // validate
            AssertionHelper.NotNull(model, "model");

            // The base cleanup runs before Dispose so the model is detached from the collection
            // before its resources go.
            base.CleanUpModel(model);

            // The collection owns each participants model it created, so it disposes it when it is
            // cleaned up.
            model.Dispose();
        }
    }
}
