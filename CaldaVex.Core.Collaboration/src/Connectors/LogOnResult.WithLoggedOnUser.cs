using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Contains the result of connector LogOnAsync operation.
    /// </summary>
    public sealed class LogOnResult
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LogOnResult" /> class.
        /// </summary>
        /// <param name="loggedOnUser">User that is logged on.</param>
        public LogOnResult([NotNull] User loggedOnUser)
        {
            // The user is stored without a null check, so the NotNull contract on the parameter is
            // the only guard; a null here surfaces later as LoggedOnUser being null.
            LoggedOnUser = loggedOnUser;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the logged on user.
        /// </summary>
        public User LoggedOnUser { get; }
        #endregion
    }
}
