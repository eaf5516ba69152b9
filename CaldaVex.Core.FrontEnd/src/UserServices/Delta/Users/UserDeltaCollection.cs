/*
 * Keeps one IUserDelta for each user model of the given collection, created through
 * IUserDeltaFactory, and re-raises each delta's DeltaChanged as its own with unchanged arguments.
 * CleanUpModel unsubscribes and disposes a delta. Revert calls the full Revert on each held delta.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    internal sealed class UserDeltaCollection : AbstractModelDependentCollection<IUserDelta, IUserModel>,
        IUserDeltaCollection
    {
        private readonly IUserDeltaFactory userDeltaFactory;


        public UserDeltaCollection(
            IModelCollection<IUserModel> modelCollection,
            IUserDeltaFactory userDeltaFactory) : base(modelCollection, "users", "UserDeltaCollection")
        {
            AssertionHelper.NotNull(userDeltaFactory, nameof(userDeltaFactory));

            this.userDeltaFactory = userDeltaFactory;
        }


        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Revert()
        {
            // Each full Revert rebuilds that delta's pending types from non-default properties and
            // may raise DeltaChanged, which reaches this collection's listeners through
            // OnDeltaChanged while the loop runs.
            foreach (IUserDelta userDelta in ModelsById.Values)
            {
                userDelta.Revert();
            }
        }

        protected override void CleanUpModel(IUserDelta model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            // After unsubscribing, a delta being removed no longer reaches this collection's
            // listeners.
            model.DeltaChanged -= OnDeltaChanged;
            model.Dispose();
        }

        protected override IUserDelta CreateModel(string modelId, IUserModel underlyingModel)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            IUserDelta userDelta = userDeltaFactory.CreateUserDelta(underlyingModel);
            userDelta.DeltaChanged += OnDeltaChanged;

            return userDelta;
        }


        private void OnDeltaChanged(object sender, DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            this.SafeRaise(ref DeltaChanged, deltaChangedEventArgs);
        }
    }
}
