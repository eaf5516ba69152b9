/*
 * Checks a UCMA adaptor configuration's group chat look-up server address and reports at most one
 * error: one for a missing value, another for a value that fails the SIP URI test. Because
 * Validate is an iterator, none of its checks run until the caller enumerates the result.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The UCMA Lync/Skype for Business group chat look-up server address must be supplied validation rule.
    /// </summary>
    internal sealed class LookupServerAddressMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        #region Methods

        /// <summary>
        /// Validates the provided validation data.
        /// </summary>
        /// <param name="data">The validation data.</param>
        /// <returns>The validation error(s), if any.</returns>
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate(IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Being inside an iterator, this null check throws on first enumeration, not when
            // Validate is called.
            AssertionHelper.NotNull(data, "data");

            if (string.IsNullOrEmpty(data.LookupServerAddress))
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.GroupChatLookupServerAddressNotSpecified, "The Lync/Skype for Business group chat look-up server address is not specified.");
                // Stopping here keeps a null or empty address from also being reported as an
                // invalid SIP URI.
                yield break;
            }

            Uri lookupServerAddress;
            // A value passes only if it parses as absolute, its scheme is sip in any letter case,
            // and Uri reports its host type as Unknown; a parsed value with any other host type
            // fails.
            if (!Uri.TryCreate(data.LookupServerAddress, UriKind.Absolute, out lookupServerAddress) || !lookupServerAddress.Scheme.Equals("sip", StringComparison.OrdinalIgnoreCase) || lookupServerAddress.HostNameType != UriHostNameType.Unknown)
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.GroupChatLookUpServerAddressNotValidSipUri, string.Concat("The Lync/Skype for Business group chat look-up server address '", data.LookupServerAddress, "' is not a valid SIP URI."));
            }
        }

        #endregion Methods
    }
}
