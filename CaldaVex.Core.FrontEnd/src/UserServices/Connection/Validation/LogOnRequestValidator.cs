/*
 * Validator for log-on traffic that always carries two built-in rules, one for LogOnRequest and
 * one for ResumeSessionRequest. Any extra rules from the caller follow them.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    public sealed class LogOnRequestValidator : DataValidator<IClientRequest, ClientRequestValidationErrorCode>, IClientRequestValidator
    {
        #region Constructors

        /// <summary>
        /// The built-in rules come first in the combined sequence. Enumerable.Concat is lazy, so
        /// the caller's sequence is read only when the combined one is enumerated.
        /// </summary>
        public LogOnRequestValidator(IEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>> validationRules) 
            : base(Enumerable.Concat(CreateValidationRules(), validationRules))
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each call creates a fresh pair of rule instances, so each validator gets its own.
        /// </summary>
        private static IEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>> CreateValidationRules()
        {
            return
                EnumerableUtilities.CreateEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>>(
                    new LogOnRequestMustHaveValidPropertiesValidationRule(),
                    new ResumeSessionRequestMustHaveValidPropertiesValidationRule());
        }

        #endregion
    }
}
