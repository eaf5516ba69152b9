namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Adds several users to a user model collection at once.
    /// </summary>
    internal static class UserModelCollectionExtensions
    {
        /// <summary>
        /// Adds a model for each of the given users that has none yet; users already known, and
        /// repeats of an ID, are skipped.
        /// </summary>
        /// <param name="usersModel">The user model collection.</param>
        /// <param name="userIds">The IDs of the users.</param>
        public static void AddUsers(this IUserModelCollection usersModel, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(usersModel, nameof(usersModel));
            AssertionHelper.NotNull(userIds, nameof(userIds));

            foreach (var userId in userIds.Where(id => id != null).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (!usersModel.UserExists(userId))
                {
                    usersModel.AddUser(userId);
                }
            }
        }
    }
}
