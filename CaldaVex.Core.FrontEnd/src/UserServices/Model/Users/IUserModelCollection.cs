namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Contract of <see cref="UserModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IUserModelCollection : IModelCollection<IUserModel>
    {
        /// <summary>
        /// Duplicates are rejected with InvalidModelStateException instead of being replaced, so
        /// existing models and their subscriptions are kept.
        /// </summary>
        void AddUser(string userId);

        /// <summary>
        /// User exists.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns>The result.</returns>
        bool UserExists(string userId);
    }
}
