/*
 * Turns parsed Autodiscover response data into a single response object, checking from the
 * outermost error inward. A top-level error takes precedence, then the first user response's
 * error, then its settings, then its first setting error. Only the first user response is ever
 * read.
 */
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    public sealed class AutodiscoverResponseDataConverter : IAutodiscoverResponseDataConverter
    {
        public IAutodiscoverResponse ConvertDataToResponse(IAutodiscoverResponseData responseData)
        {
            AssertionHelper.NotNull(responseData, "responseData");
            if (responseData.ErrorCode != AutodiscoverErrorCode.NoError)
            {
                return new FailedAutodiscoverResponse(responseData.ErrorCode, responseData.ErrorMessage);
            }

            // Any user responses after the first are ignored; the request built by
            // AutodiscoverRequestSerializer asks about a single mailbox.
            var userResponse = responseData.UserResponses.FirstOrDefault();
            if (userResponse == null)
            {
                return new FailedAutodiscoverResponse(AutodiscoverErrorCode.Unknown, "The autodiscover response did not contain a user response.");
            }

            if (userResponse.ErrorCode != AutodiscoverErrorCode.NoError)
            {
                // Only this path forwards RedirectTarget; the other failed responses are built
                // without one.
                return new FailedAutodiscoverResponse(userResponse.ErrorCode, userResponse.ErrorMessage, userResponse.RedirectTarget);
            }

            // Having any settings at all counts as success, even if some requested settings also
            // came back as setting errors, because this check comes first.
            if (userResponse.UserSettings.Count > 0)
            {
                return new UserSettingAutodiscoverResponse(userResponse.UserSettings);
            }

            if (userResponse.UserSettingErrors.Any())
            {
                // Only the first setting error is reported; any further errors are dropped.
                var userSettingError = userResponse.UserSettingErrors.First();
                return new FailedAutodiscoverResponse(userSettingError.ErrorCode, userSettingError.ErrorMessage);
            }

            // Reached when the user response has no error, no settings and no setting errors.
            // ErrorCode is NoError at this point because of the first check, so the failed
            // response carries NoError together with the top-level message.
            return new FailedAutodiscoverResponse(responseData.ErrorCode, responseData.ErrorMessage);
        }
    }
}
