/*
 * Reports an error when a ClearGroupAliasRequest has no usable group ID. Any other request type
 * produces no errors, so the rule can sit in a shared rule list next to rules for other requests.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class
        ClearGroupAliasRequestMustHaveValidPropertiesValidationRule :
            IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        /// <summary>
        /// This is an iterator, so nothing here runs until the caller starts enumerating the
        /// result, not even the null assertion.
        /// </summary>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var request = data as ClearGroupAliasRequest;
            if (request == null)
                yield break;

            // Whitespace counts as missing, so a GroupId of "  " fails here as well as null or "".
            if (string.IsNullOrWhiteSpace(request.GroupId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdInvalid,
                        "ClearGroupAliasRequest's group not specified");
            }
        }

        #endregion
    }
}
