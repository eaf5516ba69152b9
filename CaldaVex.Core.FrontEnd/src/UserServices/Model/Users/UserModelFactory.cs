/*
 * Creates UserModel instances for a user ID. All of them share the single connector and photo URL
 * formatter passed to the constructor, both of which are checked for null.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
	internal class UserModelFactory : IUserModelFactory
	{
		#region Private Fields
		private readonly IConnector connector;
		private readonly IUserPhotoUrlFormatter userPhotoUrlFormatter;
		#endregion

		#region Constructors
		public UserModelFactory(IConnector connector, IUserPhotoUrlFormatter userPhotoUrlFormatter)
		{
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(userPhotoUrlFormatter, "userPhotoUrlFormatter");

			this.connector = connector;
			this.userPhotoUrlFormatter = userPhotoUrlFormatter;
		}
		#endregion

		#region IUserModelFactory Members
		/// <summary>
		/// A null ID is rejected before any model is built, and each call returns a new instance.
		/// </summary>
		public IUserModel CreateUserModel(string userId)
		{
			AssertionHelper.NotNull(userId, "userId");

			return new UserModel(userId, connector, userPhotoUrlFormatter);
		}
		#endregion
	}
}
