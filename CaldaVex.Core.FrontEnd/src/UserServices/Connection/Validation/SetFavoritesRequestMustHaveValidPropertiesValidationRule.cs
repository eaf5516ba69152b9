using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to set favorites is valid.
    /// </summary>
    internal sealed class SetFavoritesRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // Every rule in the validator receives every request, so a request of any other type
            // produces no errors here and is left to the rule that owns it.
            SetFavouritesRequest request = data as SetFavouritesRequest;
            if (request == null)
            {
                yield break;
            }

            // An empty map is rejected because the request would change nothing. A null map is
            // rejected the same way.
            if (request.ChatIdsToNewStatuses == null || !request.ChatIdsToNewStatuses.Any())
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.FavoritesNotSpecified, "SetFavouritesRequest's favorites not specified");
            }
        }
    }
}
