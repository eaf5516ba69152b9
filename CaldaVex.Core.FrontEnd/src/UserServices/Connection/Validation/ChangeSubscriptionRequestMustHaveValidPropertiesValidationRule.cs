/*
 * Checks a change-subscription request for a non-null Update and yields one error when it is
 * missing. Requests of any other type pass with an empty sequence.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures a given request to change existing
    /// subscription has valid properties.
    /// </summary>
    internal sealed class ChangeSubscriptionRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // The iterator defers this check until enumeration begins.
            AssertionHelper.NotNull(data, nameof(data));

            var request = data as ChangeSubscriptionRequest;

            if (request == null)
            {
                yield break;
            }

            // Only the presence of Update is checked here; its contents are not inspected.
            if (request.Update == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.SubscriptionUpdateNotSpecified, "ChangeSubscriptionRequest's subscription update not specified");
            }
        }
    }
}
