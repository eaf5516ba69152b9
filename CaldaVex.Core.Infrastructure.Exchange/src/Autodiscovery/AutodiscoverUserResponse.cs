using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Encapsulates all of the data that is related to a user response in an Autodiscover response.
    /// </summary>
    public sealed class AutodiscoverUserResponse : IAutodiscoverResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutodiscoverUserResponse"/> class.
        /// </summary>
        public AutodiscoverUserResponse(AutodiscoverErrorCode errorCode,
                                        string errorMessage,
                                        string redirectTarget,
                                        Dictionary<UserSettingName, string> userSettings,
                                        IEnumerable<UserSettingError> userSettingErrors)
        {
            AssertionHelper.NotNull(userSettings, nameof(userSettings));
            AssertionHelper.NotNull(userSettingErrors, nameof(userSettingErrors));

            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.RedirectTarget = redirectTarget;

            this.UserSettings = userSettings;
            this.UserSettingErrors = userSettingErrors;
        }

        /// <summary>
        /// Gets the <see cref="AutodiscoverErrorCode"/>.
        /// </summary>
        public AutodiscoverErrorCode ErrorCode { get; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the redirect target.
        /// </summary>
        public string RedirectTarget { get; }

        /// <summary>
        /// Gets the user settings.
        /// </summary>
        public Dictionary<UserSettingName, string> UserSettings { get; }

        /// <summary>
        /// Gets the user settings errors.
        /// </summary>
        public IEnumerable<UserSettingError> UserSettingErrors { get; }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // UserSettingErrors is an IEnumerable, so Count() enumerates it. The serializer passes
            // in a materialised list.
            return $"[Autodiscover User Response: Error Code='{this.ErrorCode}', Error Message='{this.ErrorMessage}', Redirect Target='{this.RedirectTarget}', User Settings Count='{this.UserSettings.Count}', User Settings Errors Count='{this.UserSettingErrors.Count()}']";
        }
    }
}
