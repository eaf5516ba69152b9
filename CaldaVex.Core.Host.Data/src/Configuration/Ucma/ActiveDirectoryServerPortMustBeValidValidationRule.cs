/*
 * Checks the Active Directory server port with NetworkAddressHelper.IsPortValid unless the default
 * port is selected. An invalid port yields one error.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryServerPortMustBeValidValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // When the default port is selected, the stored port value is ignored, whatever it
            // holds.
            if (data.UseDefaultActiveDirectoryServerPort)
                yield break;

            // NetworkAddressHelper decides what counts as a valid port; this rule adds no range of
            // its own.
            if (!NetworkAddressHelper.IsPortValid(data.ActiveDirectoryServerPort))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryServerPortInvalid, "The Active Directory server port is not a valid port.");
        }
    }
}
