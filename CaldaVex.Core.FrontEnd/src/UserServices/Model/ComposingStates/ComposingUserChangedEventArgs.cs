using System;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    /// <summary>
    /// A container for details pertaining to composing users being added or removed.
    /// </summary>
    internal sealed class ComposingUserChangedEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the ComposingUserChangedEventArgs class.
        /// </summary>
        /// <param name="userId">
        /// The unique identifier of the composing user that was added or removed.
        /// </param>
        public ComposingUserChangedEventArgs(string userId)
        {
            // Empty identifiers are refused, so the events always name a user.
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            UserId = userId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the user identifier of the composing user that was added or removed.
        /// </summary>
        public string UserId { get; }

        #endregion
    }
}
