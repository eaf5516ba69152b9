/*
 * Checks the client preferences carried by a set-client-preferences request by running seven web
 * preference validators against them, built once for the type. Other request types yield nothing.
 * A request whose preferences are missing, or are not web preferences, yields one
 * ClientPreferencesNotSpecified error and stops there. Otherwise every error from the combined
 * validator is passed through in order.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.FrontEnd.UserServices.Preferences.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to set client preferences has valid properties.
    /// </summary>
    internal sealed class SetClientPreferencesRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Shared by all instances and calls, and assigned once in the static constructor below.
        /// </summary>
        private static readonly IValidator<WebClientPreferences, ClientRequestValidationErrorCode> Validator;

        static SetClientPreferencesRequestMustHaveValidPropertiesValidationRule()
        {
            var validators = new IValidator<WebClientPreferences, ClientRequestValidationErrorCode>[]
                {
                    new WebLocalizationSettingsValidator(),
                    new WebGeneralSettingsValidator(),
                    new WebGlobalNotificationOptionsValidator(),
                    new WebFocusChatSettingsValidator(),
                    new WebAutoOpenSettingsValidator(),
                    new WebCustomNotificationSettingsValidator(),
                    new WebAlertsSettingsValidator()
                };

            // Each validator is wrapped by AsSingleErrorValidator with
            // ClientPreferencesNotSpecified as its code, and ToList builds the wrapped list once
            // here rather than leaving a lazy query.
            var singleErrorValidators =
                validators.Select(x => x.AsSingleErrorValidator(ClientRequestValidationErrorCode.ClientPreferencesNotSpecified)).ToList();

            Validator = DataValidator.Create(EnumerableUtilities.CreateEnumerable(singleErrorValidators));
        }

        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            SetClientPreferencesRequest request = data as SetClientPreferencesRequest;
            if (request == null)
            {
                yield break;
            }

            // This is an as-cast, so a preferences object of another type is treated the same as
            // null and gets the same error.
            WebClientPreferences localizationPreferences = request.ClientPreferences as WebClientPreferences;
            if (localizationPreferences == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ClientPreferencesNotSpecified, "SetClientPreferencesRequest's client preferences not specified");
                yield break;
            }

            // Errors stream out lazily, so the caller sees each one only as it enumerates the
            // result.
            foreach (ValidationError<ClientRequestValidationErrorCode> error in Validator.Validate(localizationPreferences))
            {
                yield return error;
            }
        }
    }
}
