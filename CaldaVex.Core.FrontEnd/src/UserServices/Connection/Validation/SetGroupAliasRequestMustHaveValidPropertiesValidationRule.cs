/*
 * Checks that a SetGroupAliasRequest names a group and supplies an alias. Other request types
 * yield nothing, and a request missing both yields two errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class 
        SetGroupAliasRequestMustHaveValidPropertiesValidationRule : 
            IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // This iterator defers the assertion until the result is first enumerated.
            AssertionHelper.NotNull(data, "data");

            var request = data as SetGroupAliasRequest;
            if (request == null)
                yield break;

            // Uses the same whitespace-aware test and ConversationIdInvalid code as the
            // clear-alias rule, so " " fails here.
            if (string.IsNullOrWhiteSpace(request.GroupId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdInvalid,
                        "SetGroupAliasRequest's group not specified");
            }

            // An alias of "  " fails, while any text with a non-whitespace character passes. Alias
            // length is not limited by this rule.
            if (string.IsNullOrWhiteSpace(request.Alias))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.AliasNotSpecified,
                        "SetGroupAliasRequest's alias not specified");
            }
        }

        #endregion
    }
}
