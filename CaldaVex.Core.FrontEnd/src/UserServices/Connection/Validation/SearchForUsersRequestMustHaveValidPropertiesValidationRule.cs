/*
 * Requires a SearchForUsersRequest to carry a search term. Any other request type yields no
 * errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SearchForUsersRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // A null cast result ends the sequence empty, since the rule only applies to this
            // request type.
            var request = data as SearchForUsersRequest;

            if (request == null)
                yield break;

            // Null or "" fails, while a whitespace-only term passes. The term's length and content
            // are not checked.
            if (string.IsNullOrEmpty(request.SearchTerm))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SearchTermNotSpecified,
                        "SearchForUsersRequest's search term not specified");
            }
        }

        #endregion
    }
}
