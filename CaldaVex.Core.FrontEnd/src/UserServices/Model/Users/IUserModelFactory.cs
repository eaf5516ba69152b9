namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

    /// <summary>
    /// Contract of <see cref="UserModelFactory"/>, as its callers use it.
    /// </summary>
    internal interface IUserModelFactory
    {
        /// <summary>
        /// Create user model.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns>The result.</returns>
        IUserModel CreateUserModel(string userId);
    }
}
