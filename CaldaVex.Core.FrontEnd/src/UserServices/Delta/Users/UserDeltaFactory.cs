/*
 * Creates UserDelta instances for user models, handing each one the IUserDeltaUtilities given to
 * the constructor, so every delta it makes shares that one instance.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    internal sealed class UserDeltaFactory : IUserDeltaFactory
    {
        private readonly IUserDeltaUtilities userDeltaUtilities;


        public UserDeltaFactory(IUserDeltaUtilities userDeltaUtilities)
        {
            AssertionHelper.NotNull(userDeltaUtilities, nameof(userDeltaUtilities));

            this.userDeltaUtilities = userDeltaUtilities;
        }


        /// <inheritdoc />
        public IUserDelta CreateUserDelta(IUserModel userModel)
        {
            AssertionHelper.NotNull(userModel, nameof(userModel));

            return new UserDelta(userModel, this.userDeltaUtilities);
        }
    }
}
