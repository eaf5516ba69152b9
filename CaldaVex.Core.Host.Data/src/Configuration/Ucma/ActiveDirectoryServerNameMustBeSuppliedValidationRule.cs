/*
 * Requires an Active Directory server name only when autodiscovery is off, and yields at most one
 * error.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryServerNameMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // With autodiscovery on, this rule has nothing to check and yields nothing.
            if (data.IsActiveDirectoryAutodiscoveryEnabled)
                yield break;

            // A null, empty or whitespace-only server name is reported as not specified.
            if (string.IsNullOrWhiteSpace(data.ActiveDirectoryServerName))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryServerNameNotSpecified, "The Active Directory server name is not specified.");
        }
    }
}
