namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Represents information about a user.
    /// </summary>
    internal sealed class UserInfo
    {
        /// <summary>
        ///     Instantiates a new instance of the <see cref="UserInfo"/> class.
        /// </summary>
        public UserInfo(string displayName, string emailAddress)
        {
            // Both values must be non-empty; callers fall back to the e-mail address to meet this.
            AssertionHelper.NotNullOrEmpty(displayName, "displayName");
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");

            this.DisplayName = displayName;
            this.EmailAddress = emailAddress;
        }

        /// <summary>
        ///     Gets the user's display name.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        ///     Gets the user's email address.
        /// </summary>
        public string EmailAddress { get; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"[User Info: Display Name='{this.DisplayName}', Email Address='{this.EmailAddress}']";
        }
    }
}
