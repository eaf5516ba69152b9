/*
 * Builds a log-on validator whose extra rules depend on which modalities the server supports.
 * These are added on top of the built-in rules that LogOnRequestValidator always runs.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    public sealed class ConciergeClientRequestValidatorFactory : IConciergeClientRequestValidatorFactory
    {
        #region Methods

        public IClientRequestValidator CreateLogOnRequestValidator(SupportedModalities supportedModalities)
        {
            var validationRules =
                new List<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>>();

            // The check and the added rule are crossed. A missing GroupChat flag adds the rule
            // named for InstantMessaging, and a missing InstantMessaging flag adds the one named
            // for GroupChat.
            if (!supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                // NOTE: If GroupChat isn't supported, prevent clients from disabling the modality.
                validationRules.Add(new LogOnRequestMustNotHaveInstantMessagingDisabledValidationRule());
            }

            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                // NOTE: If InstantMessaging isn't supported, prevent clients from disabling the modality.
                validationRules.Add(new LogOnRequestMustNotHaveGroupChatDisabledValidationRule());
            }

            // With both flags present the list is empty and only the built-in log-on rules apply.
            // With neither flag present, both extra rules are added.
            return new LogOnRequestValidator(validationRules);
        }

        #endregion
    }
}
