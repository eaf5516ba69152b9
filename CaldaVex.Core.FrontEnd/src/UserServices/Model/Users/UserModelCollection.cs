/*
 * Holds user models keyed by user ID on top of AbstractModelCollection. New models are created
 * through the factory, and CleanUpModel disposes the ones handed back for cleanup. On entering
 * ProfileLoading, the collection makes sure a model exists for the session's local user, marks it
 * Subscribed and applies the user metadata from the log-on bundle.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
	internal sealed class UserModelCollection : AbstractModelCollection<IUserModel>, IUserModelCollection
	{
	    #region Private Fields
		private readonly IUserModelFactory userModelFactory;
		private readonly ISessionStateModel sessionStateModel;
		#endregion

		#region Constructors
		public UserModelCollection(IUserModelFactory userModelFactory, ISessionStateModel sessionStateModel)
			: base("users model", "UserModelCollection")
		{
			AssertionHelper.NotNull(userModelFactory, "userModelFactory");
			AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

			this.userModelFactory = userModelFactory;

			this.sessionStateModel = sessionStateModel;
			this.sessionStateModel.StateChanged += OnSessionStateChanged;
		}
		#endregion

		#region IUserModelCollection Implementation
		/// <summary>
		/// Adding an ID that is already present throws InvalidModelStateException instead of
		/// replacing the existing model. New models come from the factory and are registered under
		/// the same ID.
		/// </summary>
		public void AddUser(string userId)
		{
			AssertionHelper.NotNull(userId, "userId");

			if (HasModel(userId))
			{
				throw new InvalidModelStateException("Cannot add user with ID '" + userId + "' as the user already exists.");
			}

			var userModel = userModelFactory.CreateUserModel(userId);
			AddModel(userId, userModel);
		}

		public bool UserExists(string userId)
		{
			AssertionHelper.NotNull(userId, "userId");
			return HasModel(userId);
		}
		#endregion

		#region AbstractMultiKeyModelCollection Overrides
		/// <summary>
		/// The base disposal runs first, and the session-state handler is detached afterwards.
		/// </summary>
		protected override void DoDispose()
		{
			base.DoDispose();
			sessionStateModel.StateChanged -= OnSessionStateChanged;
		}

		/// <summary>
		/// Disposes a model the base collection hands over for cleanup, so each user model releases
		/// its own resources.
		/// </summary>
		protected override void CleanUpModel(IUserModel model)
		{
			AssertionHelper.NotNull(model, "model");
			model.Dispose();
		}
		#endregion

		#region Private Methods
		private void OnSessionStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
		{
			if ((stateChangedEventArgs.NewState != UserServicesSessionState.ProfileLoading)) 
			{
				return;
			}

			var localUserId = sessionStateModel.LocalUserId;
			if (!UserExists(localUserId))
			{
				// If the local user isn't in our profile already, add it so
				// that the local user can query its own user model.
				Logger.Verbose(
					"Handling session state changed from '{0}' to '{1}' by adding and initializing user model for local user '{2}'.",
					stateChangedEventArgs.PreviousState,
					stateChangedEventArgs.NewState,
					localUserId);

				AddUser(localUserId);
			}
			else
			{
				Logger.Verbose(
					"Handling session state changed from '{0}' to '{1}' by initializing user model for local user '{2}' as subscribed.",
					stateChangedEventArgs.PreviousState,
					stateChangedEventArgs.NewState,
					localUserId);
			}

			// This lookup cannot miss, because the branch above added the model when it was
			// absent.
			var localUserModel = GetModel(localUserId);

			// On ProfileLoading the metadata is cast to SessionLogOnMetadataBundle; any other type
			// would throw InvalidCastException here.
			var sessionLogOnMetadataBundle = (SessionLogOnMetadataBundle)stateChangedEventArgs.Metadata;
			// The subscription state is set before the user metadata is applied to the local
			// model.
			localUserModel.UpdateSubscriptionState(SubscriptionState.Subscribed);
			localUserModel.Update(sessionLogOnMetadataBundle.UserMetadata);
		}
		#endregion
	}
}
