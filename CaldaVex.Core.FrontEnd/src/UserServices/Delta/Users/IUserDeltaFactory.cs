/*
 * Creates a user delta that tracks changes to one user model.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    using Model.Users;

    internal interface IUserDeltaFactory
    {
        IUserDelta CreateUserDelta(IUserModel userModel);
    }
}
