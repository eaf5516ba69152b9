/*
 * Requires a SearchForGroupsRequest to carry a name to search for. Any other request type yields
 * no errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SearchForGroupsRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // A null cast result ends the sequence empty, since the rule only applies to this
            // request type.
            var request = data as SearchForGroupsRequest;

            if (request == null)
                yield break;

            // Null or "" fails, and whitespace passes. The error uses SearchTermNotSpecified even
            // though the field checked is Name.
            if (string.IsNullOrEmpty(request.Name))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SearchTermNotSpecified,
                        "SearchForGroupsRequest's search term not specified");
            }
        }

        #endregion
    }
}
