/*
 * Checks an add-contact request for a contact ID and a contact user name. Each missing value
 * yields its own error, so one request can produce zero, one or two errors. Requests of any other
 * type yield nothing.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures a given request to add a new contact
    /// has valid properties.
    /// </summary>
    internal sealed class AddContactRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Being inside an iterator, this check throws only once the caller starts enumerating
            // the result.
            AssertionHelper.NotNull(data, nameof(data));

            var request = data as AddContactRequest;

            if (request == null)
            {
                yield break;
            }

            // Null and empty strings both count as missing here.
            if (string.IsNullOrEmpty(request.ContactId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "AddContactRequest's conversation ID not specified");
            }

            // This check does not depend on the one above, so a request with both values empty
            // yields two errors, in this order.
            if (string.IsNullOrEmpty(request.ContactUserName))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationNameNotSpecified, "AddContactRequest's conversation name not specified");
            }
        }
    }
}
