/*
 * Requires a RemoveContactRequest to carry a contact ID. Any other request type yields no errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class RemoveContactRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // The as-cast returns null for other request types, which ends the sequence empty.
            var request = data as RemoveContactRequest;

            if (request == null)
                yield break;

            // Null or "" fails and whitespace-only passes. The failure is reported with the
            // ConversationIdNotSpecified code.
            if (string.IsNullOrEmpty(request.ContactId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "RemoveContactRequest's contact ID not specified");
            }
        }

        #endregion
    }
}
