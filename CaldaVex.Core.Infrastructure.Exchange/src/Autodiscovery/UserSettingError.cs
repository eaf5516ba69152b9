namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// An error that the Autodiscover service reported for a single requested user setting.
    /// </summary>
    public sealed class UserSettingError
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="UserSettingError"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="settingName">The name of the setting the error is about.</param>
        public UserSettingError(AutodiscoverErrorCode errorCode, string errorMessage, string settingName)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.SettingName = settingName;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public AutodiscoverErrorCode ErrorCode { get; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the name of the setting the error is about.
        /// </summary>
        public string SettingName { get; }

        public override string ToString()
        {
            return $"[User Setting Error: Error Code='{this.ErrorCode}', Error Message='{this.ErrorMessage}', Setting Name='{this.SettingName}']";
        }
    }
}
