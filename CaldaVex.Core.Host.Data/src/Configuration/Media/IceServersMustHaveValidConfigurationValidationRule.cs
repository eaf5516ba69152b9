/*
 * Checks each ICE server entry in a call routing configuration and gathers every problem into one
 * list rather than stopping at the first. Validate walks the servers, hands each address to
 * ValidateServerAddress, then checks the user name and password for separator characters; both
 * paths add to the same list. A null server collection yields an empty list, meaning no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration.Media
{
    /// <summary>
    /// Defines a <see cref="IValidationRule{TData,TError}"/> implementation that validates that each
    /// configured ICE server has a valid address, user name and password.
    /// </summary>
    public sealed class IceServersMustHaveValidConfigurationValidationRule : IValidationRule<IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode>
    {
        #region Fields

        /// <summary>
        /// Matches a comma or semicolon anywhere in the input; used for addresses and user names,
        /// while passwords are checked only for ';'.
        /// </summary>
        private static readonly Regex DisallowedCharacterRegex = new Regex("[,;]", RegexOptions.Compiled);
        /// <summary>
        /// Compared case-insensitively below, so "TURN:host" and "turn:host" both pass the scheme
        /// check.
        /// </summary>
        private static readonly IEnumerable<string> AllowedSchemes = EnumerableUtilities.CreateEnumerable(new[] { "turn", "turns", "stun", "stuns" });
        #endregion

        #region IValidationRule<IReadOnlyCallRoutingConfiguration,CallRoutingValidationErrorCode> implementation

        /// <summary>
        /// Validates the specified data against this rule.
        /// </summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>
        /// A collection of validation errors.
        /// </returns>
        public IEnumerable<ValidationError<CallRoutingValidationErrorCode>> Validate(IReadOnlyCallRoutingConfiguration data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // Validate returns a list rather than using yield, so the null check above runs as
            // soon as it is called, not when the result is first enumerated.
            var validationErrors = new List<ValidationError<CallRoutingValidationErrorCode>>();

            if (data.IceServers == null)
            {
                return validationErrors;
            }

            foreach (IceServerConfiguration iceServer in data.IceServers)
            {
                // Address errors do not skip the credential checks, so a single server entry can
                // add up to three errors.
                ValidateServerAddress(iceServer.ServerAddress, validationErrors);

                // Null or empty user names are skipped, so credentials stay optional.
                if (!string.IsNullOrEmpty(iceServer.UserName) && DisallowedCharacterRegex.IsMatch(iceServer.UserName))
                {
                    validationErrors.Add(new ValidationError<CallRoutingValidationErrorCode>(CallRoutingValidationErrorCode.IceServerUserNameNotValid, "The ICE server user name for server '" + iceServer.ServerAddress + "' cannot contain ';' or ','."));
                }

                if (!string.IsNullOrEmpty(iceServer.Password) && iceServer.Password.Contains(";"))
                {
                    validationErrors.Add(new ValidationError<CallRoutingValidationErrorCode>(CallRoutingValidationErrorCode.IceServerPasswordNotValid, "The ICE server password for server '" + iceServer.ServerAddress + "' cannot contain ';'."));
                }
            }

            return validationErrors;
        }
        #endregion

        #region Private methods

        private static void ValidateServerAddress(string serverAddress, ICollection<ValidationError<CallRoutingValidationErrorCode>> validationErrors)
        {
            AssertionHelper.NotNull(validationErrors, nameof(validationErrors));

            // Whitespace-only counts as missing; returning here keeps the regex and URI steps from
            // ever seeing a null address.
            if (string.IsNullOrWhiteSpace(serverAddress))
            {
                validationErrors.Add(new ValidationError<CallRoutingValidationErrorCode>(CallRoutingValidationErrorCode.IceServerAddressNotSpecified, "You must specify an ICE server address."));
                return;
            }

            // Returning early gives a bad address one error instead of also failing the URI check.
            if (DisallowedCharacterRegex.IsMatch(serverAddress))
            {
                validationErrors.Add(new ValidationError<CallRoutingValidationErrorCode>(CallRoutingValidationErrorCode.IceServerAddressNotValid, "The ICE server address '" + serverAddress + "' cannot contain ',' or ';'."));
                return;
            }

            Uri serverUri;
            if (!Uri.TryCreate(serverAddress, UriKind.Absolute, out serverUri)
                || !AllowedSchemes.Any(scheme => scheme.Equals(serverUri.Scheme, StringComparison.OrdinalIgnoreCase)))
            {
                validationErrors.Add(new ValidationError<CallRoutingValidationErrorCode>(CallRoutingValidationErrorCode.IceServerAddressNotValid, "The ICE server address '" + serverAddress + "' must specify a 'stun(s)' or 'turn(s)' protocol and form a valid URI."));
            }
        }
        #endregion
    }
}
