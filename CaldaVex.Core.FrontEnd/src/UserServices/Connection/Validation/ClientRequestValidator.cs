using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validator that validates known client request types.
    /// </summary>
    public sealed class ClientRequestValidator : DataValidator<IClientRequest, ClientRequestValidationErrorCode>, IClientRequestValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientRequestValidator"/> class.
        /// </summary>
        /// <param name="clientRequestValidationRules">The client request validation rules.</param>
        public ClientRequestValidator(IEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>> clientRequestValidationRules) : base(clientRequestValidationRules)
        {
        }
    }
}
