/*
 * Requires a SetClientPreferencesRequest to carry a preferences package. Any other request type
 * yields no errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SetClientPreferencesRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // The as-cast gives null for other request types, which ends the sequence with no
            // errors.
            var request = data as SetClientPreferencesRequest;

            if (request == null)
                yield break;

            // Only a null package fails. Its contents are not inspected by this rule.
            if (request.ClientPreferencesPackage == null)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ClientPreferencesPackageNotSpecified,
                        "SetClientPreferencesRequest's preferences package not specified");
            }
        }

        #endregion
    }
}
