namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary>
    /// Represents a validation rule defining that the group chat pool addresses must be specified.
    /// </summary>
    internal sealed class GroupChatPoolAddressesMustBeSpecifiedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        /// <summary>
        /// Validates the given <paramref name="data"/> for compliance.
        /// </summary>
        /// <param name="data"> The data under validation. </param>
        /// <returns>
        /// Returns an <see cref="IEnumerable{T}"/> containing the validation results.
        /// If the data is valid, the results will be empty.
        /// The validation may abort validation as soon as the first error is encountered or may continue to produce the full list of errors.
        /// </returns>
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate(IReadOnlyUcmaAdaptorConfiguration data)
        {
            AssertionHelper.NotNull(data, "data");

            // A null or empty list gives one error and stops; entries are then not checked.
            if ((data.GroupChatPoolAddresses == null) || !data.GroupChatPoolAddresses.Any())
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.GroupChatPoolAddressesNotSpecified, "The Lync/Skype for Business group chat pool addresses were not specified.");
            }
            else if (data.GroupChatPoolAddresses.Any(string.IsNullOrEmpty))
            {
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.GroupChatPoolAddressNotSpecified, "The Lync/Skype for Business group chat pool addresses contain an empty entry.");
            }
            else
            {
                foreach (var groupChatPoolAddress in data.GroupChatPoolAddresses)
                {
                    // An address must parse as an absolute URI with the "sip" scheme, in any case.
                    // Its host must also be of Unknown type, so it is not recognised as a DNS name
                    // or IP address. Each failing address yields its own error.
                    if (!Uri.TryCreate(groupChatPoolAddress, UriKind.Absolute, out var groupChatPoolAddressUri) ||
                        !groupChatPoolAddressUri.Scheme.Equals("sip", StringComparison.OrdinalIgnoreCase) ||
                        groupChatPoolAddressUri.HostNameType != UriHostNameType.Unknown)
                    {
                        yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.GroupChatPoolAddressNotValidSipUri, $"The Lync/Skype for Business group chat pool address '{groupChatPoolAddress}' is not a valid SIP URI.");
                    }
                }
            }
        }
    }
}
