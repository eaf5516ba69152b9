/*
 * Keeps one group alias model per group ID. The factory builds each model around the group's
 * participants model, and the base collection stores the models by key. The collection owns the
 * models it creates, disposing each one when the base class cleans it up. Adding and removing both
 * require a non-null group ID and a collection that has not been disposed.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    #region Class GroupAliasModelCollection

    internal sealed class GroupAliasModelCollection : AbstractModelCollection<IGroupAliasModel>, IGroupAliasModelCollection
    {
        private readonly IGroupAliasModelFactory groupAliasModelFactory;

        #region - Construction -

        public GroupAliasModelCollection(IGroupAliasModelFactory groupAliasModelFactory)
            : base("group alias", "GroupAliasModelCollection")
        {
            AssertionHelper.NotNull(groupAliasModelFactory, nameof(groupAliasModelFactory));
            this.groupAliasModelFactory = groupAliasModelFactory;
        }

        #endregion

        /// <summary>
        /// Duplicate group IDs are rejected with InvalidModelStateException, and the existing model
        /// is left as it is. The model is created only after that check, so a rejected add creates
        /// nothing that then needs disposing.
        /// </summary>
        public IGroupAliasModel AddGroup(string groupId, IGroupParticipantsModel groupParticipantsModel)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(groupParticipantsModel, nameof(groupParticipantsModel));
            DisposalFlag.AssertNotDisposed("Cannot add group alias model as this instance has been disposed.");

            if (HasModel(groupId))
            {
                throw new InvalidModelStateException("Alias model for group '" + groupId + "' already exists.");
            }

            IGroupAliasModel groupAliasModel = groupAliasModelFactory.CreateAliasModel(groupParticipantsModel);

            AddModel(groupId, groupAliasModel);

            return groupAliasModel;
        }

        public void RemoveGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            DisposalFlag.AssertNotDisposed("Cannot remove group alias model as this instance has been disposed.");
            // Cleanup of the removed model is left to the base class.
            RemoveModel(groupId);
        }

        /// <summary>
        /// Base cleanup runs first, and then the model is disposed, since this collection created
        /// it through the factory.
        /// </summary>
        protected override void CleanUpModel(IGroupAliasModel model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            base.CleanUpModel(model);

            model.Dispose();
        }
    }

    #endregion
}
