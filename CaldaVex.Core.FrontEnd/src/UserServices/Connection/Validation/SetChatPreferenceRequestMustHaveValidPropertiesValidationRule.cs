/*
 * Checks a SetChatPreferenceRequest for a chat ID, a preference name and a preference value. Each
 * one is reported separately when missing, so a request with none of them yields three errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SetChatPreferenceRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // As an iterator body, this assertion fires on first enumeration, not at call time.
            AssertionHelper.NotNull(data, "data");

            var request = data as SetChatPreferenceRequest;

            if (request == null)
                yield break;

            // Null or "" fails, while whitespace passes.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "SetChatPreferenceRequest's conversation ID not specified");
            }

            // The name is not checked against any list here, and any non-empty string passes.
            if (string.IsNullOrEmpty(request.PreferenceName))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.PreferenceNameNotSpecified,
                        "SetChatPreferenceRequest's preference name not specified");
            }

            // An empty value counts as missing, so a request setting a preference to "" is
            // rejected. A value of " " is accepted.
            if (string.IsNullOrEmpty(request.PreferenceValue))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.PreferenceValueNotSpecified,
                        "SetChatPreferenceRequest's preference value not specified");
            }
        }

        #endregion
    }
}
