/*
 * Helpers that convert between update types, user models, property flags and sendable updates.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    using System.Collections.Generic;

    using Model.Users;
    using Protocol.Model.Users;

    internal interface IUserDeltaUtilities
    {
        AbstractUserUpdate CreateSendableUserUpdate(UserUpdateType userUpdateType, IUserModel userModel);
        /// <summary>
        /// Lists the update types for the model's properties that hold non-default values.
        /// </summary>
        IEnumerable<UserUpdateType> GetUserUpdateTypesForNonDefaultProperties(IUserModel userModel);
        UserUpdateType GetUpdateTypeFromUpdate(AbstractUserUpdate userUpdate);
        /// <summary>
        /// Converts a set of user property flags into the matching update types.
        /// </summary>
        IEnumerable<UserUpdateType> GetUserUpdateTypes(UserProperties userProperties);
    }
}
